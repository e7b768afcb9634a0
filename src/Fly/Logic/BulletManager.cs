/*
 * Tracks live bullets. Fire registers and announces them, and each tick culls those that leave a
 * window around the player's anchor. Hit decides, by owner and target name, whether a bullet is
 * consumed, who takes damage and which events go out. A lightning event clears every bullet not
 * owned by the player.
 */
using Fly.Domain;
using Game.Domain;
using Game.Logic;
using Game.Util;
using UnityEngine;

namespace Fly.Logic
{
    public class BulletManager: AgentManager<Bullet>
    {
        private IPlayerManager playerManager;
        private EnemyManager enemyManager;

        public BulletManager()
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            playerManager = BeanFactory.GetBean<IPlayerManager>();
            enemyManager = BeanFactory.GetBean<EnemyManager>();
            GetGameEventManager().AddListener(FlyGameEvent.PLAYER_USE_LIGHTNING, OnLightning);
        }

        public void Fire(Bullet bullet)
        {
            AddAgent(bullet);
            GetGameEventManager().Broadcast(new GameEvent(GameEvent.BULLET_FIRE, bullet), false);
        }

        protected override void OnTick(Bullet bullet, float deltaTime)
        {
            if (IsOut(bullet.Position))
            {
                Debug.Log("remove bullet : " + bullet.ID);
                RemoveAgent(bullet);
            }
        }

        /// <summary>
        /// The window is 0.8 of the view width on each side of the anchor and 0.8 of the view
        /// height above it. The lower edge is the absolute line y = 0. For example, with a view
        /// width of 10 and an anchor at x = 20, bullets outside 12 to 28 are culled.
        /// </summary>
        private bool IsOut(Vector3 position)
        {
            Vector3 anchor = playerManager.GetPlayer().Anchor;

            if (position.x > anchor.x + CameralUtils.GetViewWidth()*0.8) {
                return true;
            }
            if (position.x < anchor.x - CameralUtils.GetViewWidth()*0.8) {
                return true;
            }
            if (position.y > anchor.y + CameralUtils.GetViewHeight()*0.8) {
                return true; 
            }
            if (position.y < 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order: ground, then shield, then player, then enemies. Any
        /// combination none of them matches leaves the bullet alive and untouched.
        /// </summary>
        public void Hit(Bullet bullet, string targetName)
        {
            if (targetName.Equals("Land"))
            {
                if (bullet.GetOwner() is Enemy) //ignore bullet hit tilemap
                {
                    return;
                }
                Debug.Log("bullet hit tilemap : " + bullet.ID);
                RemoveAgent(bullet);
                bullet.SetHit("tilemap");
                GetGameEventManager().Broadcast(new GameEvent(GameEvent.BULLET_HIT, bullet), false);
                return;
            }

            if( (bullet.GetOwner() is Enemy) && targetName.Equals("Shield") )
            {
                Debug.Log("bullet hit shield : " + bullet.ID);
                RemoveAgent(bullet);
                bullet.SetHit("Shield");
                GetGameEventManager().Broadcast(new GameEvent(GameEvent.BULLET_HIT, bullet), false);
                GetGameEventManager().Broadcast(new GameEvent(FlyGameEvent.BULLET_HIT_SHIELD, bullet), false);
                return;
            }

            if ((bullet.GetOwner() is Enemy) && targetName.Equals("Player"))
            {
                // A hidden or dead player lets the bullet pass through; it stays in flight rather
                // than being removed.
                if (playerManager.GetPlayer().IsHide()) {
                    return;
                }
                if (!playerManager.GetPlayer().IsAlive()) {
                    return;
                }         

                RemoveAgent(bullet);
                bullet.SetHit(playerManager.GetPlayer());               
                playerManager.Hit(bullet);
                GetGameEventManager().Broadcast(new GameEvent(GameEvent.BULLET_HIT, bullet), false);
                return;
            }

            if( (bullet.GetOwner() is Player) ) {
                // For player bullets the target name is the enemy's agent key. An unknown name or
                // a dead enemy leaves the bullet flying.
                Enemy enemy = enemyManager.GetAgent(targetName) as Enemy;
                if (enemy == null) {
                    return;
                }
                if (!enemy.IsAlive()) {
                    return;
                }         

                RemoveAgent(bullet);
                // SetTarget must come before enemyManager.Hit, which reads the enemy back from the
                // bullet's target.
                bullet.SetTarget(enemy);
                enemyManager.Hit(bullet);
                GetGameEventManager().Broadcast(new GameEvent(GameEvent.BULLET_HIT, bullet), false);
            }
        }

        private void OnLightning(GameEvent gameEvent)
        {            
            foreach (Bullet bullet in GetAgents())
            {
                if (bullet.GetOwner() != playerManager.GetPlayer() ) {
                    RemoveAgent(bullet);
                }
            }
        }
    }
}
