/*
 * Builds the player with full health, five missiles and one shield and one lightning, both
 * enabled, and adds it to the base BotManager. OnTick, the BotManager override, runs the shield
 * timer down on every tick. While the level runs and the player lives, it also moves the anchor
 * right and lets DoFire shoot. Fire makes a Bullet from the player aimed at a target and hands it
 * to BulletManager. Hit, UseLightning and UseShield take effect only while the level runs.
 */
using Fly.Domain;
using Game.Domain;
using Game.Logic;
using Game.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Fly.Logic
{
    /// <summary>
    /// The player: flies forward while the level runs, up to the end of the mission map, firing
    /// its gun at the first enemy ahead and its missiles, while it has some, at the boss or else
    /// that enemy.
    /// </summary>
    public class PlayerManager : BotManager<Player>, IPlayerManager
    {
        private Player player;
        private Weapon gun;
        private Weapon missile;
        private float endX;
        private LevelManager levelManager;
        private EnemyManager enemyManager;
        private BulletManager bulletManager;

        public override void Initialize()
        {
            base.Initialize();
            player = new Player();
            player.Name = "Player";
            player.BodyWidth = 1f;
            player.BodyHeight = 0.5f;
            // Health starts equal to MaxHealth, so ScoreManager's health share starts at 1.
            player.Health = player.MaxHealth = Player.HP;
            player.MissileCount = 5;
            player.ShieldCount = 1;
            player.LightningCount = 1;
            player.ShieldEnabled = true;
            player.LightningEnabled = true;
            // The view starts at the left edge of the map, its bottom on the ground.
            player.Anchor = new Vector3(CameralUtils.GetViewWidth() / 2, CameralUtils.GetViewHeight() / 2);
            player.Position = player.Anchor;
            AddAgent(player);
            gun = CreateWeapon(Player.BULLET_DAMAGE, Player.BULLET_VELOCITY, Player.BULLET_CD);
            missile = CreateWeapon(Player.MISSILE_DAMAGE, Player.MISSILE_VELOCITY, Player.MISSILE_CD);

            levelManager = BeanFactory.GetBean<LevelManager>();
            enemyManager = BeanFactory.GetBean<EnemyManager>();
            bulletManager = BeanFactory.GetBean<BulletManager>();
            // On the mock level the player is hidden, and LevelManager's status there is INTRO,
            // never RUNNING, so it neither moves nor fires.
            player.SetHide(levelManager.IsMockLevel());
            // The anchor stops where the view's right edge meets the map's end: a map 3000 pixels
            // wide is 30 units, so with a view 10 units wide, endX is 25.
            endX = BeanFactory.GetBean<MissionManager>().GetWidth() - CameralUtils.GetViewWidth() / 2;
        }

        private Weapon CreateWeapon(float damage, float velocity, float cd)
        {
            Weapon weapon = new Weapon();
            weapon.SetDamage(damage);
            weapon.SetBulletVelocity(velocity);
            weapon.GetCooling().SetDuration(cd);
            return weapon;
        }

        public Player GetPlayer()
        {
            return player;
        }

        protected override void OnTick(Player player, float deltaTime)
        {
            // The shield timer runs even when the level is not running. It is clamped at 0, so
            // UseShield's ShieldTime > 0 test sees the shield as down. For example, 0.02 left
            // minus a 0.033 step gives 0.
            player.ShieldTime = Mathf.Max(player.ShieldTime - deltaTime, 0);
            if (!levelManager.IsRunning() || !player.IsAlive())
            {
                // Zeroing the velocity lets anything reading MoveVelocity see a stopped player.
                player.MoveVelocity = Vector3.zero;
                return;
            }
            DoMove(player, deltaTime);
            DoFire(deltaTime);
        }

        protected override void DoMove(Player player, float deltaTime)
        {
            // The end test comes before the step, so the anchor can pass endX by up to one step:
            // 24.99 plus 3 × 0.033 is about 25.09.
            player.MoveVelocity = player.Anchor.x < endX ? new Vector3(Player.MOVE_VELOCITY, 0) : Vector3.zero;
            player.Anchor = player.Anchor + player.MoveVelocity * deltaTime;
            player.Position = player.Anchor;
        }

        private void DoFire(float deltaTime)
        {
            // Both coolings advance every running tick, whether or not there is a target.
            gun.GetCooling().Update(deltaTime);
            missile.GetCooling().Update(deltaTime);
            IList<Enemy> ahead = enemyManager.FindAhead();
            // CheckAndReset is reached only when an enemy is ahead, so the gun's cooldown is not
            // used up without a shot.
            if (ahead.Count > 0 && gun.GetCooling().CheckAndReset())
            {
                Fire(gun, ahead[0]);
            }
            // The boss is preferred even when nothing is ahead; otherwise the first enemy ahead is
            // used, and with neither there is no target.
            Enemy target = enemyManager.FindBoss() ?? (ahead.Count > 0 ? ahead[0] : null);
            // The count and target are tested before CheckAndReset, so neither a missile nor a
            // cooldown is spent without a target.
            if (player.MissileCount > 0 && target != null && missile.GetCooling().CheckAndReset())
            {
                player.MissileCount--;
                Fire(missile, target);
            }
        }

        private void Fire(Weapon weapon, Enemy target)
        {
            Bullet bullet = new Bullet(player);
            // Any weapon other than the gun is named as a missile.
            bullet.Name = weapon == gun ? "PlayerBullet" : "PlayerMissile";
            bullet.SetDamage(weapon.GetDamage());
            // The direction runs from where the new bullet starts to the target, at unit length,
            // so the weapon's velocity sets its speed.
            Vector3 toward = (target.Position - bullet.Position).normalized;
            bullet.MoveVelocity = toward * weapon.GetBulletVelocity();
            // The z rotation is the direction's angle in degrees: toward (0, 1) gives 90.
            bullet.Rotation = Quaternion.Euler(0, 0, Mathf.Atan2(toward.y, toward.x) * Mathf.Rad2Deg);
            bulletManager.Fire(bullet);
        }

        /// <summary>
        /// Hits count only while the level runs, so an ended level keeps its result.
        /// </summary>
        public void Hit(Bullet bullet)
        {
            if (!levelManager.IsRunning())
            {
                return;
            }
            // Health falls by the bullet's damage; LevelManager's tick then sets LOSE once the
            // player is no longer alive.
            player.Damage(bullet.GetDamage());
            Debug.Log("player hurt : damage=" + bullet.GetDamage() + ", health=" + player.Health);
        }

        public void UseLightning()
        {
            if (!player.LightningEnabled || player.LightningCount <= 0 || !levelManager.IsRunning())
            {
                return;
            }
            // Only a charge is spent and the event broadcast here; no damage is dealt in this
            // method.
            player.LightningCount--;
            Debug.Log("use lightning : left=" + player.LightningCount);
            GetGameEventManager().Broadcast(FlyGameEvent.PLAYER_USE_LIGHTNING);
        }

        /// <summary>
        /// The shield stays up for SHIELD_TIME seconds; one in use is not renewed.
        /// </summary>
        public void UseShield()
        {
            // A refused call spends no charge, including when a shield is still up.
            if (!player.ShieldEnabled || player.ShieldCount <= 0 || player.ShieldTime > 0 || !levelManager.IsRunning())
            {
                return;
            }
            player.ShieldCount--;
            player.ShieldTime = Player.SHIELD_TIME;
            Debug.Log("use shield : left=" + player.ShieldCount);
        }
    }
}
