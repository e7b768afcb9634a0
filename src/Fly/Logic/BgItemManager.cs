/*
 * Builds one background item per background object supplied by MissionManager. It copies each
 * object's name, size and position (z left at 0) and registers the item with the bot manager once
 * the base setup has run.
 */
using Fly.Domain;
using Game.Logic;
using UnityEngine;

namespace Fly.Logic
{
    public class BgItemManager: BotManager<BgItem>
    {       
        public BgItemManager(): base()
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            InitBots();
        }

        private void InitBots()
        {
            foreach (Domain.Object obj in BeanFactory.GetBean<MissionManager>().GetBgItems())
            {
                BgItem item = new BgItem();
                item.Name = obj.name;
                item.BodyWidth = obj.width;
                item.BodyHeight = obj.height;
                item.Position = new Vector3(obj.x, obj.y);
                AddAgent(item);
            }
        }
    }
}
