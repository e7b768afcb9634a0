/*
 * Settings for a weapon: name, damage, bullet count and speed, a Cooling and a list of positions.
 * GetPosition and SetPosition act on the first position only. The default list is empty, so both
 * throw until the list holds an entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Domain
{
    public class Weapon
    {
        /// <summary>
        /// The default Cooling has duration 0, so it is ready on every check until SetDuration is
        /// called.
        /// </summary>
        private Cooling cooling = new Cooling();
        private IList<Vector3> positions = new List<Vector3>();
        private string name;
        private int bulletCount;
        private float damage;
        private float bulletVelocity;

        public Vector3 GetPosition()
        {
            return positions[0];
        }

        public Vector3 SetPosition(Vector3 position)
        {
            // Returns the assigned value through the assignment expression.
            return positions[0] = position;
        }

        public float GetDamage()
        {
            return damage;
        }

        public void SetDamage(float damage)
        {
            this.damage = damage;
        }

        public string GetName()
        {
            return name;
        }

        public void SetName(string name)
        {
            this.name = name;
        }

        public int GetBulletCount()
        {
            return bulletCount;
        }

        public void SetBulletCount(int bulletCount)
        {
            this.bulletCount = bulletCount;
        }

        public float GetBulletVelocity()
        {
            return bulletVelocity;
        }

        public void SetBulletVelocity(float bulletVelocity)
        {
            this.bulletVelocity = bulletVelocity;
        }

        public Cooling GetCooling()
        {
            return cooling;
        }

        public IList<Vector3> GetPositions()
        {
            return positions;
        }

        public void SetPositions(IList<Vector3> positions)
        {
            // Stores the caller's list by reference, so the caller's later changes show up here.
            this.positions = positions;
        }
    }
}
