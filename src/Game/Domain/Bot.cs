/*
 * Agent with health, body size, a status and a list of buffs. Damage clamps health at zero, and
 * IsAlive is true only while health is above zero. Each buff instance is held once. AddBuff stamps
 * it with GameTimer.time, and GetBuffFactor multiplies the factors of every buff of one type.
 */
using Game.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Domain
{
    public class Bot : Agent
    {
        public IList<BaseBuff> buffs;
        public BotStatus Status { get; set; }
        public float BodyRadius { get; set; }
        public float BodyWidth { get; set; }
        public float BodyHeight { get; set; }
        public float Health { get; set; }
        public float MaxHealth { get; set; }

        public Bot()
        {
            Status = BotStatus.NORMAL;
            BodyRadius = 0.5f;
            Health = 1.0f;
            MaxHealth = 1.0f;
            buffs = new List<BaseBuff>();
        }

        public void Damage(float value)
        {
            // For example, Health 0.3 taking 0.5 becomes 0, not -0.2.
            Health = Mathf.Max(Health - value, 0);
        }

        public bool IsAlive()
        {
            return Health > 0;
        }

        public float GetBuffFactor<T>() where T : BaseBuff
        {
            // The product starts at 1, so no matching buffs means no change. Buffs of 1.5 and 0.8
            // give 1.2.
            float factor = 1f;
            foreach (T buff in GetBuffs<T>())
            {
                factor *= buff.Factor;
            }
            return factor;
        }

        public void AddBuff(BaseBuff buff)
        {
            // An instance already in the list is ignored and keeps its original StartTime.
            if (buffs.Contains(buff))
                return;
            buff.StartTime = GameTimer.time;
            Debug.Log("add buff : bot=" + ID + ", buff=" + buff.GetType().Name);
            buffs.Add(buff);
        }

        public void RemoveBuff(BaseBuff buff)
        {
            if (!buffs.Contains(buff))
                return;
            Debug.Log("remove buff : bot=" + ID + ", buff=" + buff.GetType().Name);
            buffs.Remove(buff);
        }

        public IList<T> GetBuffs<T>() where T : BaseBuff
        {
            // Returns a new list, so callers can add or remove buffs while iterating it.
            IList<T> list = new List<T>();
            foreach (BaseBuff buff in buffs)
            {
                if (buff is T)
                {
                    list.Add((T)buff);
                }
            }
            return list;
        }
    }
}
