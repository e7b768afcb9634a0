// Stand-in for the TalkingData analytics service: each call is printed to standard output
// instead of being sent.
using System;
using System.Collections.Generic;

public static class TalkingDataGA
{
    /// <summary>
    /// A fresh ID on every run, not one kept per device.
    /// </summary>
    private static readonly string deviceId = Guid.NewGuid().ToString("N");

    public static void OnStart(string appId, string channelId)
    {
        Console.WriteLine("TalkingData start : appId=" + appId + ", channel=" + channelId);
    }

    public static string GetDeviceId()
    {
        return deviceId;
    }

    /// <summary>
    /// The parameters are ignored here, as is the cause passed to OnFailed.
    /// </summary>
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Console.WriteLine("TalkingData event : " + actionId);
    }
}

public static class TDGAAccount
{
    public static void SetAccount(string accountId)
    {
        Console.WriteLine("TalkingData account : " + accountId);
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        Console.WriteLine("TalkingData mission begin : " + missionId);
    }

    public static void OnCompleted(string missionId)
    {
        Console.WriteLine("TalkingData mission completed : " + missionId);
    }

    public static void OnFailed(string missionId, string cause)
    {
        Console.WriteLine("TalkingData mission failed : " + missionId);
    }
}
