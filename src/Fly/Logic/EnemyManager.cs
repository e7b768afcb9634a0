/*
 * Owns every enemy in the level. Initialize builds enemies from MissionManager building objects
 * via EnemyCreator and totals their health and count. Each tick, while the level runs and the
 * player lives, enemies near the player fire through BulletManager and wander around their
 * anchors. Bullet, collision and lightning damage all go through Hurt, which keeps kill
 * statistics, raises hurt or died events, drops rewards into TokenManager and removes the dead
 * after a delay.
 */
using System;
using System.Collections.Generic;
using Fly.Domain;
using Game.Domain;
using Game.Logic;
using Game.Util;
using UnityEngine;

namespace Fly.Logic
{
	public class EnemyManager: BotManager<Enemy>
    {
        /// <summary>
        /// totalHp and totalCount cover every enemy created at start. killCount and killDamage grow
        /// as enemies die, with killDamage summing the dead enemies' MaxHealth rather than the
        /// damage actually dealt.
        /// </summary>
        private float totalHp;
        private int totalCount;
        private int killCount;
        private float killDamage;
        private IPlayerManager playerManager;
        private BulletManager bulletManager;
        private LevelManager levelManager;
        private TokenManager tokenManager;

        public EnemyManager(): base()
		{
			this.totalHp = 0;
            this.killCount = 0;
            this.killDamage = 0;
		}

		public override void Initialize()
		{
            base.Initialize();

            this.playerManager = BeanFactory.GetBean<IPlayerManager>();
            this.bulletManager = BeanFactory.GetBean<BulletManager>();
            this.levelManager = BeanFactory.GetBean<LevelManager>();
            this.tokenManager = BeanFactory.GetBean<TokenManager>();

            InitBots();
            GetGameEventManager().AddListener(FlyGameEvent.PLAYER_USE_LIGHTNING, OnLightning);
		}

        private void InitBots()
		{
			IList<Domain.Object> objs = BeanFactory.GetBean<MissionManager>().GetBuildings();
            
            EnemyCreator creator = new EnemyCreator();

            foreach (Domain.Object obj in objs)
            {
                Enemy enemy = creator.CreateBot(obj);

                this.totalHp += enemy.MaxHealth;
                this.totalCount++;

                AddAgent(enemy);
            }            	
		}

        public void Hit(Bullet bullet)
        {
            Enemy enemy = bullet.GetTarget() as Enemy;            
            Hurt(enemy, bullet.GetDamage());
        }

        public void HitPlayer(Enemy enemy)
        {
            // Collision with the player costs a fixed 5 health.
            Hurt(enemy, 5);
        }

        private void Hurt(Enemy enemy, float damage)
        {
            // Dead enemies ignore further damage, so a kill is counted and its reward dropped only
            // once.
            if (!enemy.IsAlive()) {
                return;
            }
            Debug.Log("enemy hurt : damage=" + damage + ", enemy=" + enemy.Name);
            enemy.Damage(damage);
            if (enemy.IsAlive())
            {
                GetGameEventManager().Broadcast(FlyGameEvent.ENEMY_HURT, enemy, false);
            }
            else
            {
                killCount++;
                killDamage += enemy.MaxHealth;
                GetGameEventManager().Broadcast(FlyGameEvent.ENEMY_DIED, enemy, false);

                // The dead enemy stays in the agent list for 1.5 seconds before removal, which is
                // why the queries below check IsAlive.
                GetGameTimer().AddCallback(() =>
                {
                    RemoveAgent(enemy);
                }, 1.5f, false);

                if (enemy.GetReward() != null) {
                    RewardDrop(enemy);
                }
            }
        }

        /// <summary>
        /// Places the reward toward the player's height. The offset of 0.65 body heights plus 0.5
        /// is applied upward when the enemy is below the player's anchor and downward otherwise,
        /// then clamped so the token never crosses that height. For an enemy at y = 2 with height 2
        /// and the player at y = 3: offset 1.8 gives 3.8, clamped to 3.
        /// </summary>
        private void RewardDrop(Enemy enemy)
        {
            Vector3 position = enemy.Position;
            float playerPosY = playerManager.GetPlayer().Anchor.y;
            float offsetY = enemy.BodyHeight * 0.65f + 0.5f;
            offsetY = ((position.y < playerPosY) ? 1 : -1) * offsetY;
            position.y += offsetY;
            if (enemy.Position.y < playerPosY && position.y > playerPosY) {
                position.y = playerPosY;
            }
            if (enemy.Position.y > playerPosY && position.y < playerPosY) {
                position.y = playerPosY;
            }
            enemy.GetReward().Position = position;
            tokenManager.AddAgent(enemy.GetReward());
        }

        /// <summary>
        /// Skips the whole enemy tick on a mock level, while the level is not running, or once the
        /// player is dead.
        /// </summary>
        protected override void OnTick(GameEvent gameEvent)
        {
            if (levelManager.IsMockLevel())
            {
                return;
            }
            if (!levelManager.IsRunning())
            {
                return;
            }
            if (!playerManager.GetPlayer().IsAlive())
            {
                return;
            }

            base.OnTick(gameEvent);
        }

        protected override void OnTick(Enemy enemy, float dt)
        {
            if (!enemy.IsAlive()) {
                return;
            }           
            
            Vector3 anchor = playerManager.GetPlayer().Anchor;
            // Only enemies within half a view width plus half their own width of the player's
            // anchor fire or move; the rest stay frozen.
            if(Mathf.Abs(enemy.Position.x - anchor.x) > CameralUtils.GetViewWidth() * 0.5 + enemy.BodyWidth / 2) {
                return;
            }

            foreach (Weapon weapon in enemy.GetWeapons()){
                DoFire(enemy, weapon, dt);
            }
            DoMove(enemy, dt);
        }

        /// <summary>
        /// Moves the enemy at MOVE_VELOCITY toward its anchor plus offset. Once it is within one
        /// step, a new random offset inside the move area is chosen and the same tick's step heads
        /// toward it. With a zero move area the target is the anchor itself, so a zero direction
        /// leaves the enemy in place.
        /// </summary>
        protected override void DoMove(Enemy enemy, float dt)
        {
            if (!enemy.IsMovable()) {
                return;
            }

            Vector3 vector = enemy.GetAnchor() + enemy.GetOffset() - enemy.Position;
            if (vector.magnitude < Enemy.MOVE_VELOCITY * dt)
            {
                Vector3 moveArea = enemy.GetMoveArea();
                float x = moveArea.x * RandomUtils.Range(-1f, 1f);
                float y = moveArea.y * RandomUtils.Range(-1f, 1f);
                // The vertical offset is clamped so the target stays at least two body heights
                // below the top of the view and no lower than y equal to the body width. Max is
                // applied last, so the lower bound wins when the two conflict.
                if (Mathf.Abs(y) > 0) {
                    float posY = playerManager.GetPlayer().Anchor.y + CameralUtils.GetViewHeight()/2;
                    y = Mathf.Min(y, posY - enemy.GetAnchor().y - enemy.BodyHeight*2);
                    y = Mathf.Max(y, -(enemy.GetAnchor().y - enemy.BodyWidth));
                }

                Vector3 offset = new Vector3(x,y,0);
                enemy.SetOffset(offset);
                vector = enemy.GetAnchor() + offset - enemy.Position;
            }
            enemy.Position = enemy.Position + vector.normalized * Enemy.MOVE_VELOCITY * dt;
        }

        private void DoFire(Enemy enemy, Weapon weapon, float dt)
        {
            if (weapon.GetBulletCount() <= 0) {
                return;
            }

            Cooling cooling = weapon.GetCooling();
            
            cooling.Update(dt);
            if (!cooling.CheckAndReset()) {
                return;
            }
            
            Debug.Log("enemy fire  : name=" + enemy.Name + ", weapon=" + weapon.GetName());             	
            
            // Each ready volley fires one bullet per spawn point and spends one from the count for
            // each bullet. A weapon without spawn points fires nothing.
            foreach (Vector3 position in weapon.GetPositions()) {
                weapon.SetBulletCount(weapon.GetBulletCount() - 1);
                Bullet bullet = CreateBullet(enemy, weapon, position);
                bulletManager.Fire(bullet);
            }
        }

        private Bullet CreateBullet(Enemy enemy, Weapon weapon, Vector3 offset)
        {
            Bullet bullet = new Bullet(enemy);
            bullet.Name = weapon.GetName();
            bullet.SetDamage(weapon.GetDamage());
            bullet.Position = enemy.Position + offset;
            Player player = playerManager.GetPlayer();
            Vector3 target = player.Position;
            // Leads the shot along x: flight time (distance over bullet speed) times the player's
            // horizontal speed times a random factor from 0 to 1.4. With distance 10, speed 5,
            // player speed 3 and factor 1, the aim moves 6 units ahead.
            float length = (target - bullet.Position).magnitude / weapon.GetBulletVelocity() * player.MoveVelocity.x * RandomUtils.Range(0f, 1.4f);
            target.x += length;
            Vector3 toward = (target - bullet.Position).normalized;
            bullet.MoveVelocity = toward * weapon.GetBulletVelocity();
            bullet.Rotation = Quaternion.Euler(0, 0, Mathf.Atan2(toward.y, toward.x) * Mathf.Rad2Deg);
            return bullet;
        }

        /// <summary>
        /// Returns live enemies ahead of the player: 0 to 0.6 view widths in front horizontally,
        /// and vertically within 1.6 of the enemy's body height.
        /// </summary>
        public IList<Enemy> FindAhead()
        {
            Player player = playerManager.GetPlayer();
            IList<Enemy> list = new List<Enemy>();
            foreach (Enemy enemy in GetAgents())
            {
                float deltaX = enemy.Position.x - player.Position.x;
                float deltaY = Mathf.Abs(enemy.Position.y - player.Position.y);
                
                if (enemy.IsAlive() 
                    && deltaX >= 0
                    && deltaX <= CameralUtils.GetViewWidth() * 0.6
                    && deltaY <= enemy.BodyHeight * 1.6f)
                {
                    list.Add(enemy);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the live boss with the smallest x among those within one view width of the
        /// player on either side, or null when there is none.
        /// </summary>
        public Enemy FindBoss()
        {
            Vector3 playerPos = playerManager.GetPlayer().Position;
            float min = 0;
            Enemy boss = null;
            foreach (Enemy enemy in GetAgents())
            {
                float distance = Mathf.Abs(enemy.Position.x - playerPos.x);
                if (!(enemy.IsAlive() && enemy.IsBoss() && distance <= CameralUtils.GetViewWidth())) 
                {
                    continue;
                }

                if (boss == null || enemy.Position.x < min) 
                {
                    boss = enemy;
                    min = enemy.Position.x;
                }
            }
            return boss;
        }

        /// <summary>
        /// Picks the enemy with the largest MaxHealth, dead ones included, breaking near-ties
        /// within 0.1 by larger x. Returns null when no enemies are listed.
        /// </summary>
        public Enemy GetFinalBoss()
        {
            Enemy finalBoss = null;            
            foreach (Enemy enemy in GetAgents()) {
                if (finalBoss == null) {
                    finalBoss = enemy;
                } else if (enemy.MaxHealth > finalBoss.MaxHealth) {
                    finalBoss = enemy;
                } else if (Math.Abs(enemy.MaxHealth - finalBoss.MaxHealth) < 0.1f && enemy.Position.x > finalBoss.Position.x) {
                    finalBoss = enemy;
                }
            }
            return finalBoss;
        }

        private bool HasBullets(Enemy enemy) 
        {
            foreach (Weapon weapon in enemy.GetWeapons()) {
                if (weapon.GetBulletCount() > 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lightning hurts every enemy within half a view width of the player's anchor; Hurt
        /// ignores those already dead.
        /// </summary>
        private void OnLightning(GameEvent gameEvent) 
        {
            Vector3 playerPos = playerManager.GetPlayer().Anchor;
            foreach (Enemy enemy in GetAgents())
            {
                if (Mathf.Abs(enemy.Position.x - playerPos.x) < CameralUtils.GetViewWidth()/2)
                {
                    Hurt(enemy, Player.LIGHTNING_DAMAGE);
                }
            }
        }

        public int GetKillCount()
        {
            return killCount;
        }

        public float GetKillDamage()
        {
            return killDamage;
        }

        public float GetTotalHp()
        {
            return totalHp;
        }

        public int GetTotalCount()
        {
            return totalCount;
        }
    }
}
