/*
 * Plays whole levels through the Play helpers: a test starts a mission by name, lets game time
 * pass with Run or RunWhile, and checks the managers fetched with Bean. The checks cover the level
 * built from a mission map, enemy fire, bullet hits and view bounds, rewards, lightning and
 * shield, ad power-ups, scoring, saved results and analytics output. Most numbers come from
 * mission 1's four enemies, whose health adds to 60.
 */
using System.Collections.Generic;
using Fly.Domain;
using Fly.Logic;
using Game.Domain;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class LevelTests
    {
        private static Player Player()
        {
            return Bean<IPlayerManager>().GetPlayer();
        }

        private static void MovePlayer(float x)
        {
            // Both are set so the player sits at x whichever one the game code reads.
            Player().Anchor = Player().Position = new Vector3(x, 5);
        }

        private static Bullet Fire(Bot owner, float damage)
        {
            // The bullet stays in the manager until a hit or leaving the view removes it.
            Bullet bullet = new Bullet(owner);
            bullet.SetDamage(damage);
            Bean<BulletManager>().Fire(bullet);
            return bullet;
        }

        private static List<string> Heard(string type)
        {
            List<string> heard = new List<string>();
            // Records the type of each event of that kind broadcast from now on.
            Bean<Game.Logic.GameEventManager>().AddListener(type, e => heard.Add(e.Type));
            return heard;
        }

        [Fact]
        public void LevelIsBuiltFromItsMissionMap()
        {
            Start("1");
            EnemyManager enemies = Bean<EnemyManager>();
            // The last of mission 1's four enemies, at x 42, is the final boss: it stays in place
            // and drops nothing.
            Assert.Equal(4, enemies.GetTotalCount());
            Assert.Equal(60, enemies.GetTotalHp());
            Enemy boss = enemies.GetFinalBoss();
            Assert.Equal("plane-05", boss.Name);
            Assert.True(boss.IsBoss());
            Assert.False(boss.IsMovable());
            Assert.Null(boss.GetReward());
            Assert.Equal(new Vector3(42, 5), boss.Position);
            Assert.Equal(new Vector3(3, 1.5f), new Vector3(boss.BodyWidth, boss.BodyHeight));
            // The gun's bullet count, cooldown and -1.5 x offset come from the map; the missile
            // weapon has no bullets and no firing positions.
            Weapon gun = boss.GetWeapons()[0];
            Assert.Equal("bullet", gun.GetName());
            Assert.Equal(6, gun.GetBulletCount());
            Assert.Equal(1.5f, gun.GetCooling().GetDuration());
            Assert.Equal(Enemy.BULLET_DAMAGE, gun.GetDamage());
            Assert.Equal(new Vector3(-1.5f, 0), gun.GetPosition());
            Weapon missile = boss.GetWeapons()[1];
            Assert.Equal(0, missile.GetBulletCount());
            Assert.Equal(Enemy.MISSILE_CD, missile.GetCooling().GetDuration());
            Assert.Empty(missile.GetPositions());

            Enemy plane = enemies.GetAgents()[1];
            Assert.True(plane.IsMovable());
            Assert.Equal(2, plane.GetReward().Missile);
            BgItem cloud = Bean<BgItemManager>().GetAgents()[0];
            Assert.Equal(new Vector3(15, 8), cloud.Position);

            // With no mission name the first enemy has 1 health and a gun with no bullets.
            Start();
            Enemy mock = Bean<EnemyManager>().GetAgents()[0];
            Assert.Equal(1, mock.MaxHealth);
            Assert.Equal(0, mock.GetWeapons()[0].GetBulletCount());
        }

        [Fact]
        public void EnemiesInViewFireAndDriftOnlyWhileTheLevelRuns()
        {
            Start("2");
            Enemy cruiser = Bean<EnemyManager>().GetAgents()[1];
            Enemy boss = Bean<EnemyManager>().GetFinalBoss();
            // Nothing fires before LevelManager.Start, even after five seconds.
            Run("wait 5");
            Assert.Empty(Bean<BulletManager>().GetAgents());

            Bean<LevelManager>().Start();
            Run("wait 4.5");
            // After 4.5 s of running the cruiser's gun counts 3 and the boss's 10, and the cruiser
            // has left its anchor.
            Assert.Equal(3, cruiser.GetWeapons()[0].GetBulletCount());
            Assert.NotEqual(cruiser.GetAnchor(), cruiser.Position);
            Assert.Equal(10, boss.GetWeapons()[0].GetBulletCount());
        }

        [Fact]
        public void BulletHitsFollowTheirTargets()
        {
            Start("1");
            BulletManager bullets = Bean<BulletManager>();
            Enemy enemy = Bean<EnemyManager>().GetAgents()[0];
            Bean<LevelManager>().Start();
            List<string> shieldHits = Heard(FlyGameEvent.BULLET_HIT_SHIELD);

            Bullet enemyBullet = Fire(enemy, 5);
            // An enemy bullet passes through land and its own owner and stays in the manager; the
            // player's hitbox consumes it, costing 5 of 100 health.
            bullets.Hit(enemyBullet, "Land");
            bullets.Hit(enemyBullet, enemy.ID);
            Assert.Same(enemyBullet, bullets.GetAgent(enemyBullet.ID));
            bullets.Hit(enemyBullet, "Player");
            Assert.Null(bullets.GetAgent(enemyBullet.ID));
            Assert.Same(Player(), enemyBullet.GetHit());
            Assert.Equal(95, Player().Health);

            Bullet shielded = Fire(enemy, 5);
            // The shield consumes the bullet and raises one BULLET_HIT_SHIELD event without
            // touching health.
            bullets.Hit(shielded, "Shield");
            Assert.Null(bullets.GetAgent(shielded.ID));
            Assert.Single(shieldHits);
            Assert.Equal(95, Player().Health);

            Bullet mine = Fire(Player(), 2);
            // The player's bullet ignores the player and unknown IDs, then hits the enemy: 6
            // health less 2 leaves 4.
            bullets.Hit(mine, "Player");
            bullets.Hit(mine, "nobody");
            Assert.NotNull(bullets.GetAgent(mine.ID));
            bullets.Hit(mine, enemy.ID);
            Assert.Null(bullets.GetAgent(mine.ID));
            Assert.Same(enemy, mine.GetTarget());
            Assert.Equal(4, enemy.Health);
            Bullet ground = Fire(Player(), 2);
            bullets.Hit(ground, "Land");
            Assert.Equal("tilemap", ground.GetHit());

            Player().Damage(100);
            Bullet late = Fire(enemy, 5);
            // Once the player is dead, an enemy bullet reaching it is no longer consumed.
            bullets.Hit(late, "Player");
            Assert.NotNull(bullets.GetAgent(late.ID));
        }

        [Fact]
        public void BulletsThatLeaveTheViewAreDropped()
        {
            Start("1");
            Bullet ahead = Fire(Player(), 1);
            ahead.Position = new Vector3(Player().Anchor.x + 15, 5);
            Bullet below = Fire(Player(), 1);
            below.Position = new Vector3(Player().Anchor.x, -0.1f);
            Bullet near = Fire(Player(), 1);
            near.Position = new Vector3(Player().Anchor.x + 14, 0);
            // Within 0.1 s, bullets 15 ahead of the anchor or at y -0.1 are dropped, while one 14
            // ahead at y 0 stays.
            Run("wait 0.1");
            Assert.Equal(new[] { near }, Bean<BulletManager>().GetAgents());
        }

        [Fact]
        public void DeadEnemyCountsDropsItsRewardAndGoes()
        {
            Start("1");
            EnemyManager enemies = Bean<EnemyManager>();
            Enemy plane = enemies.GetAgents()[1];
            List<string> died = Heard(FlyGameEvent.ENEMY_DIED);
            Bean<BulletManager>().Hit(Fire(Player(), 10), plane.ID);
            // A second hit on the dead plane counts no second death; kill damage is 6 though the
            // bullet carried 10.
            enemies.HitPlayer(plane);
            Assert.Single(died);
            Assert.Equal(1, enemies.GetKillCount());
            Assert.Equal(6, enemies.GetKillDamage());
            Token token = Bean<TokenManager>().GetAgents()[0];
            // Moving the player onto the token collects it within 0.1 s, raising missiles from 5
            // to 7 with the plane's reward of 2.
            Assert.Equal(new Vector3(26, 5), token.Position);

            MovePlayer(26);
            Run("wait 0.1");
            Assert.Empty(Bean<TokenManager>().GetAgents());
            Assert.Equal(7, Player().MissileCount);
            // The dead plane stays listed 1.4 s after its death and is gone by 1.6 s.
            Run("wait 1.3");
            Assert.Contains(plane, enemies.GetAgents());
            Run("wait 0.2");
            Assert.DoesNotContain(plane, enemies.GetAgents());
        }

        [Fact]
        public void PlayerTouchingAnEnemyHurtsIt()
        {
            Start("1");
            Enemy plane = Bean<EnemyManager>().GetAgents()[0];
            MovePlayer(20);
            // Touching the plane at x 20 takes its health from 6 to 1 within 0.1 s.
            Run("wait 0.1");
            Assert.Equal(1, plane.Health);
        }

        [Fact]
        public void LightningStrikesEnemiesInViewAndClearsTheirFire()
        {
            Start("1");
            IList<Enemy> enemies = Bean<EnemyManager>().GetAgents();
            Bean<LevelManager>().Start();
            MovePlayer(20);
            Bullet enemyBullet = Fire(enemies[3], 5);
            Bullet mine = Fire(Player(), 1);
            List<string> strikes = Heard(FlyGameEvent.PLAYER_USE_LIGHTNING);
            // The only lightning goes on the first use, so one event is heard; it kills the first
            // two enemies, leaves the third at 8 health and clears the boss's bullet but not the
            // player's.
            Bean<IPlayerManager>().UseLightning();
            Bean<IPlayerManager>().UseLightning();
            Assert.Single(strikes);
            Assert.Equal(0, Player().LightningCount);
            Assert.False(enemies[0].IsAlive());
            Assert.False(enemies[1].IsAlive());
            Assert.Equal(8, enemies[2].Health);
            Assert.Equal(new[] { mine }, Bean<BulletManager>().GetAgents());
        }

        [Fact]
        public void ShieldStopsEnemyFireForAWhile()
        {
            Start("1");
            // The shield cannot be used before LevelManager.Start; after it, the one shield goes
            // on the first use.
            Bean<IPlayerManager>().UseShield();
            Assert.Equal(1, Player().ShieldCount);
            Bean<LevelManager>().Start();
            Bean<IPlayerManager>().UseShield();
            Bean<IPlayerManager>().UseShield();
            Assert.Equal(0, Player().ShieldCount);
            Bullet bullet = Fire(Bean<EnemyManager>().GetAgents()[0], 5);
            // A bullet 3 ahead moving back at 5 per second reaches the player within 1 s and is
            // stopped with no health lost; the shield is hidden again 4.1 s later.
            bullet.Position = Player().Position + new Vector3(3, 0);
            bullet.MoveVelocity = new Vector3(-5, 0);
            Run("wait 1");
            Assert.True(Visible("Shield"));
            Assert.Null(Bean<BulletManager>().GetAgent(bullet.ID));
            Assert.Equal(100, Player().Health);
            Run("wait 4.1");
            Assert.False(Visible("Shield"));
        }

        [Fact]
        public void PowerUpComesOnceThroughTheAd()
        {
            Start("2");
            List<string> heard = Heard(FlyGameEvent.AD_SHOW);
            Bean<Game.Logic.GameEventManager>().AddListener(FlyGameEvent.ENHANCE, e => heard.Add(e.Type));
            Bean<Game.Logic.GameEventManager>().AddListener(FlyGameEvent.AD_REWARD, e => heard.Add(e.Type));
            Bean<Game.Logic.GameEventManager>().AddListener(FlyGameEvent.AD_CLOSE, e => heard.Add(e.Type));
            // Only the first ad grants the power-up, with ENHANCE between AD_SHOW and AD_REWARD;
            // the second still shows, rewards and closes.
            Bean<AdManager>().ShowAd();
            Bean<AdManager>().ShowAd();
            Assert.Equal(new[] { FlyGameEvent.AD_SHOW, FlyGameEvent.ENHANCE, FlyGameEvent.AD_REWARD, FlyGameEvent.AD_CLOSE,
                FlyGameEvent.AD_SHOW, FlyGameEvent.AD_REWARD, FlyGameEvent.AD_CLOSE }, heard);
            Assert.Equal(new[] { 150f, 150f, 105f, 4f, 6f },
                new[] { Player().Health, Player().MaxHealth, Player().MissileCount, Player().ShieldCount, Player().LightningCount });
        }

        [Fact]
        public void LevelIsWonWithItsFinalBossAndLostWithThePlayer()
        {
            Start("1");
            LevelManager levels = Bean<LevelManager>();
            // The second level starts locked and is unlocked by winning the first.
            Assert.False(levels.IsUnlocked(levels.GetLevels()[1]));
            levels.Start();
            // Mission "1" is printed as 1-1.
            string printed = Printed(() => Assert.Equal(GameStatus.WIN, RunWhile(GameStatus.RUNNING, 60)));
            Assert.Contains("mission completed : 1-1", printed);
            // The win stores the score as the level's best and moves the last level index to 1.
            LevelResult best = levels.GetLevels()[0].BestResult;
            Assert.Equal(Bean<ScoreManager>().GetResult().Score, best.Score);
            Assert.Equal(1, levels.GetLastLevelIndex());

            levels.Reset();
            Run("wait 0.1");
            // Fetched again so the checks read the bean in use after the reload; the best score
            // and unlock come back from storage.
            levels = Bean<LevelManager>();
            Assert.Equal(best.Score, levels.GetCurrentLevel().BestResult.Score);
            Assert.True(levels.IsUnlocked(levels.GetLevels()[1]));
            // With the in-memory best raised to 99999, the next win's lower score neither replaces
            // it nor overwrites the stored result_1.
            levels.GetCurrentLevel().BestResult.Score = 99999;
            levels.Start();
            Assert.Equal(GameStatus.WIN, RunWhile(GameStatus.RUNNING, 60));
            Assert.Equal(99999, levels.GetCurrentLevel().BestResult.Score);
            Assert.Equal(best.Score, JsonUtility.FromJson<LevelResult>(PlayerPrefs.GetString("result_1")).Score);

            levels.LoadLevel("3");
            Run("wait 0.1");
            levels = Bean<LevelManager>();
            levels.Start();
            // A loss records no best result and leaves the last level index at 1.
            Assert.Equal(GameStatus.LOSE, RunWhile(GameStatus.RUNNING, 60));
            Assert.False(Player().IsAlive());
            Assert.Null(levels.GetCurrentLevel().BestResult);
            Assert.Equal(1, levels.GetLastLevelIndex());
        }

        [Fact]
        public void EnemiesAreFoundAheadAndBossesInView()
        {
            Start("1");
            EnemyManager enemies = Bean<EnemyManager>();
            IList<Enemy> all = enemies.GetAgents();
            // From the player's starting place nothing is ahead; at 15 the first enemy is, at 17
            // the first two.
            Assert.Empty(enemies.FindAhead());
            MovePlayer(15);
            Assert.Equal(new[] { all[0] }, enemies.FindAhead());
            MovePlayer(17);
            Assert.Equal(new[] { all[0], all[1] }, enemies.FindAhead());
            Assert.Null(enemies.FindBoss());
            // At 30 the boss is in view; once dead it is no longer found, though it stays the
            // final boss.
            MovePlayer(30);
            Assert.Same(all[3], enemies.FindBoss());
            all[3].Damage(40);
            Assert.Null(enemies.FindBoss());
            Assert.Same(all[3], enemies.GetFinalBoss());
        }

        [Fact]
        public void ScoreFollowsHealthLeftAndDamageDone()
        {
            Start("1");
            // The 10-damage bullet counts as 6, the enemy's health; with 79 health left the score
            // is 796 and the stars 2.
            Bean<BulletManager>().Hit(Fire(Player(), 10), Bean<EnemyManager>().GetAgents()[0].ID);
            Player().Health = 79;
            LevelResult result = Bean<ScoreManager>().GetResult();
            Assert.Equal(new[] { 79, 100, 6, 60, 796, 2 },
                new[] { result.HpLeft, result.HpTotal, result.Damage, result.EnemyHpTotal, result.Score, result.Star });
            Assert.NotSame(result, Bean<ScoreManager>().GetResult());
            Player().Health = 80;
            // Stars by health left: 80 gives 3, 79 gives 2, 49 gives 1 and 0 gives none.
            Assert.Equal(3, Bean<ScoreManager>().GetResult().Star);
            Player().Health = 49;
            Assert.Equal(1, Bean<ScoreManager>().GetResult().Star);
            Player().Health = 0;
            Assert.Equal(0, Bean<ScoreManager>().GetResult().Star);
        }

        [Fact]
        public void AnalyticsReportLevelAndAdEvents()
        {
            Start("2");
            string printed = Printed(() =>
            {
                Bean<AdManager>().ShowAd();
                Bean<LevelManager>().Start();
                Player().Health = 0;
                Run("wait 0.1");
            });
            // Each analytics line ends in a newline, and mission "2" prints as 1-2.
            Assert.Contains("event : ad_show\n", printed);
            Assert.Contains("event : ad_reward\n", printed);
            Assert.Contains("event : ad_close\n", printed);
            Assert.Contains("mission begin : 1-2\n", printed);
            Assert.Contains("mission failed : 1-2\n", printed);
        }
    }
}
