/*
 * Returns a channel name: "ios" on iPhone, otherwise the trimmed text of a "channel" resource with
 * line breaks removed, otherwise "test".
 */
using UnityEngine;

namespace Game.Domain
{
    public class Channel
    {
        public static string GetChannel()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                return "ios";
            TextAsset channelAsset = Resources.Load<TextAsset>("channel");
            // A missing or empty resource falls back to "test".
            if (channelAsset != null && channelAsset.text.Length > 0)
                return channelAsset.text.Replace("\n", "").Trim();
            return "test";
        }
    }
}
