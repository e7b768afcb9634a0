using Fly.Domain;
using Game.Logic;
using Game.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Fly.Logic
{
    /// <summary>
    /// Reads the current level's mission map and hands out its objects in world units: y grows
    /// upward from the ground and each position is the object's centre.
    /// </summary>
    public class MissionManager : IInitialize
    {
        private Mission mission;

        public void Initialize()
        {
            string id = BeanFactory.GetBean<LevelManager>().GetCurrentLevel().ID;
            mission = JsonUtility.FromJson<Mission>(ResourceLoader.Load<TextAsset>("Missions/" + id).text);
        }

        public IList<Domain.Object> GetBuildings()
        {
            return ToWorld(mission.buildings);
        }

        public IList<Domain.Object> GetBgItems()
        {
            return ToWorld(mission.bgItems);
        }

        /// <summary>
        /// The length of the map in world units.
        /// </summary>
        public float GetWidth()
        {
            return mission.width / Mission.PIXELS_PER_UNIT;
        }

        private IList<Domain.Object> ToWorld(IList<Domain.Object> objs)
        {
            IList<Domain.Object> list = new List<Domain.Object>();
            foreach (Domain.Object obj in objs)
            {
                list.Add(new Domain.Object()
                {
                    name = obj.name,
                    x = (obj.x + obj.width / 2) / Mission.PIXELS_PER_UNIT,
                    y = (mission.height - obj.y - obj.height / 2) / Mission.PIXELS_PER_UNIT,
                    width = obj.width / Mission.PIXELS_PER_UNIT,
                    height = obj.height / Mission.PIXELS_PER_UNIT,
                    properties = obj.properties,
                });
            }
            return list;
        }
    }
}
