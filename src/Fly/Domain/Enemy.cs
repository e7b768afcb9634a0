/*
 * Holds an enemy's own data on top of Bot: a boss flag, an anchor with an offset, a move area, a
 * list of weapons and a reward token, plus class-wide constants for its bullets, missiles and
 * movement speed. All members are plain getters and setters, except IsMovable, which is derived
 * from the move area.
 */
using Game.Domain;
using System.Collections.Generic;
using UnityEngine;

namespace Fly.Domain
{
    public class Enemy : Bot
    {
        public static readonly float BULLET_VELOCITY = 5f;
        public static readonly float BULLET_DAMAGE = 5f;
        public static readonly float BULLET_CD = 2f;
        public static readonly float MISSILE_VELOCITY = 4f;
        public static readonly float MISSILE_DAMAGE = 15f;
        public static readonly float MISSILE_CD = 5f;
        public static readonly float MOVE_VELOCITY = 1f;

        private bool boss;
        private Vector3 anchor;
        private Vector3 offset;
        private Vector3 moveArea;
        /// <summary>
        /// The list is made with the enemy, and GetWeapons hands out this same list, so callers
        /// fill it in place.
        /// </summary>
        private IList<Weapon> weapons = new List<Weapon>();
        private Token reward;

        public bool IsBoss()
        {
            return boss;
        }

        public void SetBoss(bool boss)
        {
            this.boss = boss;
        }

        public Vector3 GetAnchor()
        {
            return anchor;
        }

        public void SetAnchor(Vector3 anchor)
        {
            this.anchor = anchor;
        }

        public Vector3 GetOffset()
        {
            return offset;
        }

        public void SetOffset(Vector3 offset)
        {
            this.offset = offset;
        }

        public Vector3 GetMoveArea()
        {
            return moveArea;
        }

        public void SetMoveArea(Vector3 moveArea)
        {
            this.moveArea = moveArea;
        }

        /// <summary>
        /// Only an enemy with a move area drifts around its anchor.
        /// </summary>
        public bool IsMovable()
        {
            // Only x and y count: a move area of (0, 0, 5) still leaves the enemy fixed.
            return moveArea.x != 0 || moveArea.y != 0;
        }

        public IList<Weapon> GetWeapons()
        {
            return weapons;
        }

        public Token GetReward()
        {
            return reward;
        }

        public void SetReward(Token reward)
        {
            this.reward = reward;
        }
    }
}
