/*
 * Turns map objects into configured enemies. CreateBot copies geometry from the object and reads
 * hit points, boss flag, weapon stats, spawn points and rewards from its string properties,
 * falling back to defaults. It derives a wander area from the name. The level's weapon names are
 * captured when the creator is constructed, so it must be built after the current level is set.
 */
using System.Collections.Generic;
using Fly.Domain;
using Game.Domain;
using Game.Logic;
using UnityEngine;

namespace Fly.Logic
{
	public class EnemyCreator
	{
        private LevelInfo level;

        public EnemyCreator()
		{
            level = BeanFactory.GetBean<LevelManager>().GetCurrentLevel();
		}

        public Enemy CreateBot(Domain.Object obj)
        {
            Enemy enemy = new Enemy();
            enemy.Position = new Vector3(obj.x, obj.y, 0);
            enemy.Name = obj.name;
            enemy.BodyWidth = obj.width;
            enemy.BodyHeight = obj.height;
            // Health and MaxHealth start equal. With no "hp" property the default of 1 is used.
            enemy.Health = enemy.MaxHealth = float.Parse(obj.GetProperty("hp", GetDefaultHp(enemy)));
            enemy.SetBoss(bool.Parse(obj.GetProperty("boss", "false")));
            // The spawn position becomes the anchor the enemy wanders around, starting with no
            // offset.
            enemy.SetAnchor(enemy.Position);
            enemy.SetOffset(Vector3.zero);
            enemy.SetMoveArea(GetMoveArea(enemy, obj));
            InitWeapons(enemy, obj);
            InitReward(enemy, obj);
            return enemy;
        }		

        /// <summary>
        /// Returns the half-extents of random wander in x and y. Name substrings are tested in
        /// order, so a name containing "zplane" gets vertical-only movement even if it also
        /// contains one of the plane numbers. Unmatched names get zero extents and stay on their
        /// anchor.
        /// </summary>
        private Vector3 GetMoveArea(Enemy enemy, Domain.Object obj)
        {
            float posX = 0;
            float posY = 0;
            string name = enemy.Name;
            if (name.Contains("zplane")) {
                posY = enemy.BodyWidth;
            } else if (name.Contains("cruiser")) {
                posX = enemy.BodyWidth * 0.6f;
            } else if (name.Contains("plane-01") ||
                       name.Contains("plane-02") ||
                       name.Contains("plane-07") ||
                       name.Contains("plane-08") ||
                       name.Contains("plane-09") ||
                       name.Contains("plane-10")) 
            {
                posX = posY = enemy.BodyWidth;
            }
            return new Vector3(posX, posY);
        }

        private void InitReward(Enemy enemy, Domain.Object obj)
        {
            Token token = new Token();
            token.HP = float.Parse(obj.GetProperty("rewardHp", 0));
            token.Missile = int.Parse(obj.GetProperty("rewardMissile", 0));
            token.Shield = int.Parse(obj.GetProperty("rewardShield", 0));
            token.Lightning = int.Parse(obj.GetProperty("rewardLightning", 0));
            // Enemies whose reward properties are all zero get no token at all, so a later reward
            // check can test for null.
            if (token.IsEmpty()) {
                return;
            }
            enemy.SetReward(token);
        }

        private void InitWeapons(Enemy enemy, Domain.Object obj)
        {
            Weapon bullet = new Weapon();
            bullet.SetName(level.EnemyGunName);
            bullet.SetBulletVelocity(Enemy.BULLET_VELOCITY);
            bullet.SetDamage(float.Parse(obj.GetProperty("bulletDamage", Enemy.BULLET_DAMAGE)));
            bullet.GetCooling().SetDuration(float.Parse(obj.GetProperty("bulletCD", Enemy.BULLET_CD)));
            // The default count is 0, so a weapon without a "bulletCount" property never fires.
            bullet.SetBulletCount(int.Parse(obj.GetProperty("bulletCount", GetDefaultBulletCount(enemy))));
            bullet.SetPositions(GetWeaponPositions(enemy, obj, "bulletPosition"));
            enemy.GetWeapons().Add(bullet);

            Weapon missile = new Weapon();
            missile.SetName(level.EnemyMissileName);
            missile.SetBulletVelocity(Enemy.MISSILE_VELOCITY);
            missile.SetDamage(float.Parse(obj.GetProperty("missileDamage", Enemy.MISSILE_DAMAGE)));
            missile.GetCooling().SetDuration(float.Parse(obj.GetProperty("missileCD", Enemy.MISSILE_CD)));
            missile.SetBulletCount(int.Parse(obj.GetProperty("missileCount", GetDefaultMissileCount(enemy))));
            missile.SetPositions(GetWeaponPositions(enemy, obj, "missilePosition"));
            enemy.GetWeapons().Add(missile);
        }

        /// <summary>
        /// Reads a property such as "12,8;40,8", where each pair is a pixel position measured from
        /// the body's top-left corner. Each pair becomes a unit offset from the body's centre with
        /// y pointing up. For a body 2 wide and 1 high, a pair that converts to (0.5, 0.25) units
        /// gives the offset (-0.5, 0.25). Empty segments such as a trailing ';' are skipped. A
        /// missing property yields an empty list, leaving the weapon without spawn points.
        /// </summary>
        private IList<Vector3> GetWeaponPositions(Enemy enemy, Domain.Object obj, string type) 
        {
            IList<Vector3> positions = new List<Vector3>();
            string propPositions = obj.GetProperty(type, (string) null);
            if (propPositions == null || propPositions.Length <= 0)
            {
                return positions;
            }
            
            foreach (string pos in propPositions.Split(';')) {
                if (pos.Length <= 0) {
                    continue;
                }
                string[] values = pos.Split(',');
                float posX = -enemy.BodyWidth / 2 + (float.Parse(values[0])) / Mission.PIXELS_PER_UNIT;
                float posY = enemy.BodyHeight / 2 - (float.Parse(values[1])) / Mission.PIXELS_PER_UNIT;

                positions.Add(new Vector3(posX, posY, 0));
            }
            return positions;
        }

        private float GetDefaultHp(Enemy enemy)
        {
            return 1f;
        }

        private int GetDefaultBulletCount(Enemy enemy)
        {
            return 0;
        }

        private int GetDefaultMissileCount(Enemy enemy)
        {
            return 0;
        }
	}
}
