/*
 * Agent fired by a Bot, holding its damage, target and hit object. The constructor starts it at
 * the owner's position in a new Vector3, and a null owner throws there.
 */
using UnityEngine;

namespace Game.Domain
{
    public class Bullet : Agent
    {
        private float damage;
        private Agent target;
        private object hit;
        private Bot owner;

        public Bullet(Bot owner)
        {
            this.owner = owner;
            Position = new Vector3(owner.Position.x, owner.Position.y, owner.Position.z);
        }

        public float GetDamage()
        {
            return damage;
        }

        public void SetDamage(float damage)
        {
            this.damage = damage;
        }

        public Bot GetOwner()
        {
            return owner;
        }

        public Agent GetTarget()
        {
            return target;
        }

        public void SetTarget(Agent target)
        {
            this.target = target;
        }

        public object GetHit()
        {
            return hit;
        }

        public void SetHit(object hit)
        {
            this.hit = hit;
        }
    }
}
