/*
 * Plays the game through Play's typed commands and clicks, one scenario per test, and checks what
 * each pane shows and how level status, time scale and music change. Every test begins with Start,
 * which clears PlayerPrefs and restarts the program, so tests share no saved state. The assembly
 * turns off test parallelism because all tests drive one global program and engine. Panes are
 * addressed by hierarchy paths built from the constants below. A suffix such as "#3" selects a
 * later same-named child, as the titles 1-1 and 1-3 show.
 */
using Fly.Domain;
using Fly.Logic;
using Game.Domain;
using Game.Logic;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Each pane prefix ends with a slash so a child name can be appended directly, while ITEM
        /// has none so callers add either "/Child" or "#n/Child".
        /// </summary>
        private const string MENU = "UI Canvas/ButtonPane/";
        private const string LIST = "UI Canvas/LevelSelect/";
        private const string ITEM = LIST + "CenterPane/ScrollView/Viewport/Content/LevelSelectItem(Clone)";
        private const string SETTING = "UI Canvas/SettingPane/";
        private const string BRIEFING = "UI Canvas/GameStartPane/";
        private const string PAUSE = "UI Canvas/GamePauseMenu/";
        private const string FINISH = "UI Canvas/GameFinishPane/";

        /// <summary>
        /// Reads TextMeshProUGUI text through GameObject.Find, for labels that Play.Text cannot
        /// read because it expects the UI Text component.
        /// </summary>
        private static string Label(string path)
        {
            return GameObject.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        /// <summary>
        /// Throws if the Image has no sprite, so tests that expect an empty image check the sprite
        /// for null instead.
        /// </summary>
        private static string SpriteName(string path)
        {
            return Program.Find(path).GetComponent<Image>().sprite.name;
        }

        private static LevelManager Level()
        {
            return Bean<LevelManager>();
        }

        [Fact]
        public void MainMenuOpensItsPanesAndLeaves()
        {
            Start();
            Assert.StartsWith("V", Text("UI Canvas/Version"));
            Assert.EndsWith(" test", Text("UI Canvas/Version"));
            // On the menu the screen listing already holds a plane-03 entry with its position,
            // while no Player object is visible.
            Assert.Contains(" plane-03 at ", Run("screen"));
            Assert.False(Visible("Player"));
            Click(MENU + "StartButton");
            Assert.True(Visible(LIST + "CloseButton"));
            Assert.False(Visible(MENU + "StartButton"));
            Click(LIST + "CloseButton");
            Assert.False(Visible(LIST + "CloseButton"));
            Click(MENU + "SettingButton");
            Assert.True(Visible(SETTING + "CloseButton"));
            Click(SETTING + "CloseButton");
            Assert.False(Visible(SETTING + "CloseButton"));
            Assert.True(Visible(MENU + "StartButton"));
            // Opening and closing panes leaves the time scale at 1, so menu navigation never
            // pauses time.
            Assert.Equal(1, Time.timeScale);

            // LevelBobButton loads level "3" straight from the menu, and a fresh Start then gives
            // the exit button a clean menu.
            Click(MENU + "LevelBobButton");
            Assert.Equal("3", Level().GetCurrentLevel().ID);
            Start();
            Click(MENU + "ExitButton");
            Assert.True(Program.HasQuit());
        }

        [Fact]
        public void SettingsSwitchTheLanguageAndKeepIt()
        {
            Start();
            Click(MENU + "SettingButton");
            // The value names the current language and the button names the one it switches to, so
            // one click swaps both texts.
            Assert.Equal("English", Text(SETTING + "Language/Value"));
            Assert.Equal("中文", Text(SETTING + "LanguageButton/Text"));
            Click(SETTING + "LanguageButton");
            Assert.Equal("中文", Text(SETTING + "Language/Value"));
            Assert.Equal("English", Text(SETTING + "LanguageButton/Text"));

            // Program.Start without Play.Start keeps PlayerPrefs, so the language surviving this
            // restart shows that the choice is saved there.
            Program.Start();
            Click(MENU + "SettingButton");
            Assert.Equal("中文", Text(SETTING + "Language/Value"));
        }

        [Fact]
        public void LevelListShowsResultsAndLocks()
        {
            Start();
            // Saves a result for level 1 as JSON under "result_1", then restarts without clearing
            // prefs so the list reads it.
            PlayerPrefs.SetString("result_1", JsonUtility.ToJson(new LevelResult { Score = 120, Star = 2 }));
            Program.Start();
            Click(MENU + "StartButton");
            Assert.Equal("1-1", Text(ITEM + "/Title/Text"));
            Assert.Equal("1-3", Text(ITEM + "#3/Title/Text"));
            Assert.Equal("<color=#E7B41E>120</color>", Text(ITEM + "/ScorePane/ScoreValue"));
            Assert.Equal("2", SpriteName(ITEM + "/ScorePane/Star"));
            // Level 2 has no saved result, so it shows no score pane but is unlocked; level 3
            // stays locked with no play button.
            Assert.False(Visible(ITEM + "#2/ScorePane"));
            Assert.True(Visible(ITEM + "#2/PlayButton"));
            Assert.False(Visible(ITEM + "#2/LockMask"));
            Assert.False(Visible(ITEM + "#3/PlayButton"));

            // Four quick clicks, a one-second wait and a fifth click leave the lock in place, so
            // the click count resets after the pause; four more clicks right after that fifth one
            // remove it.
            for (int i = 0; i < 4; i++)
            {
                Click(ITEM + "#3/LockMask/LockButton");
            }
            Run("wait 1");
            Click(ITEM + "#3/LockMask/LockButton");
            Assert.True(Visible(ITEM + "#3/LockMask"));
            for (int i = 0; i < 4; i++)
            {
                Click(ITEM + "#3/LockMask/LockButton");
            }
            Assert.False(Visible(ITEM + "#3/LockMask"));
            Assert.True(Visible(ITEM + "#3/PlayButton"));
        }

        [Fact]
        public void LevelListLoadsThumbnailsWhilePagingAndPlays()
        {
            Start();
            Click(MENU + "StartButton");
            // Only the first page's thumbnails are loaded at first: item 2 has its sprite and item
            // 3 has none until the swipe reports "page 2".
            Assert.Equal("2", SpriteName(ITEM + "#2/Thumb/Image"));
            Assert.Null(Program.Find(ITEM + "#3/Thumb/Image").GetComponent<Image>().sprite);
            Assert.Equal("page 2\n", Run("swipe UI Canvas/LevelSelect/CenterPane/ScrollView next"));
            Assert.Equal("3", SpriteName(ITEM + "#3/Thumb/Image"));

            // Playing from the list loads level "1" and leaves time running at scale 1.
            Click(ITEM + "/PlayButton");
            Assert.Equal("1", Level().GetCurrentLevel().ID);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void GuideOfTheFirstLevelStartsIt()
        {
            // Level 1 shows the guide in place of the briefing, and the level waits in READY until
            // the guide's close button moves it to RUNNING.
            Start("1");
            Assert.True(Visible("UI Canvas/GuidePane"));
            Assert.False(Visible(BRIEFING + "StartButton"));
            Assert.Equal(GameStatus.READY, Level().GetStatus());
            Click("UI Canvas/GuidePane/CloseButton");
            Assert.False(Visible("UI Canvas/GuidePane"));
            Assert.Equal(GameStatus.RUNNING, Level().GetStatus());
        }

        [Fact]
        public void BriefingShowsTheLevelAndStartsOrReturns()
        {
            Start("2");
            Assert.False(Visible("UI Canvas/GuidePane"));
            Assert.Equal("Mission 1-2", Text(BRIEFING + "Title"));
            Assert.Equal("4", Text(BRIEFING + "CenterPane/EnemyPane/Count/Value"));
            Assert.Equal("plane-06", SpriteName(BRIEFING + "CenterPane/EnemyPane/Boss"));
            // Right after loading, the lightning row is hidden; the HP and lightning values are
            // read only after 1.5 seconds of frames.
            Assert.False(Visible(BRIEFING + "CenterPane/PropPane/Lightning"));
            Run("wait 1.5");
            Assert.Equal("<color=#E7B41E>100</color>", Text(BRIEFING + "CenterPane/PropPane/Hp/Value"));
            Assert.Equal("<color=#E7B41E>1</color>", Text(BRIEFING + "CenterPane/PropPane/Lightning/Value"));
            Click(BRIEFING + "StartButton");
            Assert.False(Visible(BRIEFING + "StartButton"));
            Assert.Equal(GameStatus.RUNNING, Level().GetStatus());

            // Returning from the briefing goes back to the menu level, for which IsMockLevel is
            // true, as after the pause menu's and finish pane's main menu buttons.
            Start("2");
            Click(BRIEFING + "ReturnButton");
            Assert.True(Level().IsMockLevel());
        }

        [Fact]
        public void PowerUpButtonBoostsOnceAndStaysOff()
        {
            Start("2");
            Run("wait 1.5");
            Assert.True(Visible(BRIEFING + "EnhanceTip"));
            // The boost does not show at once: HP is not yet 150 after the click, but one second
            // later HP reads 150 and missiles 105.
            Click(BRIEFING + "EnhanceButton");
            Assert.NotEqual("<color=#E7B41E>150</color>", Text(BRIEFING + "CenterPane/PropPane/Hp/Value"));
            Run("wait 1");
            Assert.Equal("<color=#E7B41E>150</color>", Text(BRIEFING + "CenterPane/PropPane/Hp/Value"));
            Assert.Equal("<color=#E7B41E>105</color>", Text(BRIEFING + "CenterPane/PropPane/Missile/Value"));
            Assert.False(Visible(BRIEFING + "EnhanceTip"));
            // Run is used instead of Click because the second click prints a refusal, which Click
            // would fail on.
            Assert.Equal(BRIEFING + "EnhanceButton is not interactable\n", Run("click " + BRIEFING + "EnhanceButton"));
            Click(BRIEFING + "StartButton");
            // The button stays disabled after the level starts, so the boost can be used once per
            // load.
            Assert.False(GameObject.Find(BRIEFING + "EnhanceButton").GetComponent<Button>().interactable);
        }

        [Fact]
        public void PlayShowsItsLabelsAndUsesLightningAndShield()
        {
            Start("1");
            Click("UI Canvas/GuidePane/CloseButton");
            Run("wait 2.1");
            // 2.1 seconds after the guide closes, the timer may read either 00:01 or 00:02, and
            // the pattern accepts both.
            Assert.Matches("^00:0[12]$", Label("UI Canvas/TimeLabel/Text"));
            Assert.Equal("FPS: 30", Text("UI Canvas/DebugLabel/Text"));
            Assert.Equal("1-1", Label("UI Canvas/MissionLabel/Text"));
            Click("UI Canvas/ShieldButton");
            Assert.True(Visible("Shield"));
            Click("UI Canvas/LightningButton");
            Player player = Bean<IPlayerManager>().GetPlayer();
            // After one use each of shield and lightning, both of the player's counts are zero.
            Assert.Equal(0, player.ShieldCount + player.LightningCount);
        }

        [Fact]
        public void PauseMenuPausesResumesResetsAndLeaves()
        {
            Start("1");
            Click("UI Canvas/GuidePane/CloseButton");
            Click("UI Canvas/PauseButton");
            Assert.Equal("Mission 1-1", Text(PAUSE + "Title"));
            // Pausing sets the time scale to 0, so a one-second wait steps frames without moving
            // the player.
            Assert.Equal(0, Time.timeScale);
            float x = Bean<IPlayerManager>().GetPlayer().Position.x;
            Run("wait 1");
            Assert.Equal(x, Bean<IPlayerManager>().GetPlayer().Position.x);
            Click(PAUSE + "ButtonsPane/ResumeButton");
            Assert.False(Visible(PAUSE + "Title"));
            Assert.Equal(1, Time.timeScale);

            Click("UI Canvas/PauseButton");
            // Resetting from the pause menu reloads level 1 in READY and restores the time scale
            // to 1.
            Click(PAUSE + "ButtonsPane/ResetButton");
            Assert.Equal(GameStatus.READY, Level().GetStatus());
            Assert.Equal("1", Level().GetCurrentLevel().ID);
            Assert.Equal(1, Time.timeScale);
            Click("UI Canvas/PauseButton");
            Click(PAUSE + "ButtonsPane/MainMenuButton");
            Assert.True(Level().IsMockLevel());
        }

        [Fact]
        public void FinishPaneShowsWinsAndLosses()
        {
            Start("1");
            Click("UI Canvas/GuidePane/CloseButton");
            // Level 1 is left to play with no input and must reach WIN within 60 seconds; RunWhile
            // stops stepping as soon as the status leaves RUNNING.
            Assert.Equal(GameStatus.WIN, RunWhile(GameStatus.RUNNING, 60));
            Assert.False(Visible(FINISH + "Title"));
            Run("wait 4");
            // Prefs were cleared at Start, so the best result is this run's result, and the pane
            // must match it.
            LevelResult best = Level().GetCurrentLevel().BestResult;
            Assert.Equal("Mission 1-1", Text(FINISH + "Title"));
            Assert.Equal("MISSION COMPLETE", Text(FINISH + "Flag/Value"));
            Assert.Equal("<color=#E7B41E>" + best.HpLeft + " / 100</color>", Text(FINISH + "ScorePane/PlayerHp/Value"));
            Assert.Equal("<color=#E7B41E>" + best.Score + "</color>", Text(FINISH + "ScorePane/Score/Value"));
            Assert.Equal(best.Star.ToString(), SpriteName(FINISH + "ScorePane/Star/Image"));
            Click(FINISH + "ButtonsPane/NextButton");
            Assert.Equal("2", Level().GetCurrentLevel().ID);

            // Loads and starts level 3 directly through LevelManager with a 0.1-second wait
            // between, skipping the briefing.
            Level().LoadLevel("3");
            Run("wait 0.1");
            Level().Start();
            Assert.Equal(GameStatus.LOSE, RunWhile(GameStatus.RUNNING, 60));
            Run("wait 2.1");
            Assert.Equal("MISSION FAILED", Text(FINISH + "Flag/Value"));
            // A loss shows score 0 and star sprite 0, no Next button, and Reset keeps level 3
            // loaded.
            Assert.Equal("<color=#E7B41E>0</color>", Text(FINISH + "ScorePane/Score/Value"));
            Assert.Equal("0", SpriteName(FINISH + "ScorePane/Star/Image"));
            Assert.False(Visible(FINISH + "ButtonsPane/NextButton"));
            Click(FINISH + "ButtonsPane/ResetButton");
            Assert.Equal("3", Level().GetCurrentLevel().ID);

            Level().Start();
            // Damaging the final boss by 400 ends the last level in a win within 0.6 seconds, and
            // the pane reports all missions complete without Next.
            Bean<EnemyManager>().GetFinalBoss().Damage(400);
            Run("wait 0.6");
            Assert.Equal("ALL MISSIONS COMPLETE", Text(FINISH + "Flag/Value"));
            Assert.False(Visible(FINISH + "ButtonsPane/NextButton"));
            Click(FINISH + "ButtonsPane/MainMenuButton");
            Assert.True(Level().IsMockLevel());
        }

        [Fact]
        public void MusicFollowsPlayAndPause()
        {
            Start();
            Click(MENU + "SettingButton");
            Click(SETTING + "CloseButton");
            // Music stays off on the menu, and on level 1 the "bg" clip stays stopped while the
            // guide holds the level in READY, even across pause and resume.
            Assert.False(GameObject.Find("GameController").GetComponent<AudioSource>().isPlaying);
            Start("1");
            AudioSource music = GameObject.Find("GameController").GetComponent<AudioSource>();
            Assert.Equal("bg", music.clip.name);
            Assert.False(music.isPlaying);
            Click("UI Canvas/PauseButton");
            Click(PAUSE + "ButtonsPane/ResumeButton");
            Assert.False(music.isPlaying);
            Click("UI Canvas/GuidePane/CloseButton");
            Assert.True(music.isPlaying);
            Click("UI Canvas/PauseButton");
            Assert.False(music.isPlaying);
            Click(PAUSE + "ButtonsPane/ResumeButton");
            Assert.True(music.isPlaying);
            // With health set to 0 the music still plays 0.3 seconds later and has stopped by 0.6
            // seconds.
            Bean<IPlayerManager>().GetPlayer().Health = 0;
            Run("wait 0.3");
            Assert.True(music.isPlaying);
            Run("wait 0.3");
            Assert.False(music.isPlaying);
        }
    }
}
