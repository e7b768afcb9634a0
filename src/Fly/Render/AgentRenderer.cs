/*
 * Mirrors the game state into scene objects on each TICK, once Initialize (run by BeanFactory) has
 * subscribed it. A tick gathers the enemies, bullets and tokens from their managers, plus the
 * player unless hidden. It then makes an object for each agent not yet mapped and destroys the
 * object of each mapped agent no longer gathered. Each object carries a BoxCollider2D and an
 * AgentObject that follows its agent and turns contacts into manager calls.
 */
using Fly.Domain;
using Fly.Logic;
using Game.Domain;
using Game.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace Fly.Render
{
    /// <summary>
    /// Keeps a scene object with a box of its body for each agent in play: each enemy, bullet and
    /// token named by its ID, the player as "Player", and its shield as "Shield" while it is up.
    /// </summary>
    public class AgentRenderer : IInitialize
    {
        private static readonly float BULLET_SIZE = 0.2f;
        private static readonly float TOKEN_SIZE = 0.8f;
        private static readonly float SHIELD_MARGIN = 1f;
        /// <summary>
        /// Keyed by agent, so an object lives exactly as long as its agent is gathered on each
        /// tick.
        /// </summary>
        private IDictionary<Agent, GameObject> objects = new Dictionary<Agent, GameObject>();
        /// <summary>
        /// Made on the first tick and never destroyed here; it is only switched on and off.
        /// </summary>
        private GameObject shield;

        public void Initialize()
        {
            BeanFactory.GetBean<GameEventManager>().AddListener(GameEvent.TICK, OnTick);
        }

        private void OnTick(GameEvent gameEvent)
        {
            Player player = BeanFactory.GetBean<IPlayerManager>().GetPlayer();
            // A set, so an agent listed by two sources still gets one object.
            HashSet<Agent> agents = new HashSet<Agent>();
            agents.UnionWith(BeanFactory.GetBean<EnemyManager>().GetAgents());
            agents.UnionWith(BeanFactory.GetBean<BulletManager>().GetAgents());
            agents.UnionWith(BeanFactory.GetBean<TokenManager>().GetAgents());
            // A hidden player drops out of the set, so the pass below destroys its object; a new
            // one is made when it shows again.
            if (!player.IsHide())
            {
                agents.Add(player);
            }
            foreach (Agent agent in agents)
            {
                if (!objects.ContainsKey(agent))
                {
                    // AgentObject reacts to enemies and tokens only on the object named "Player",
                    // so that name must stay.
                    objects.Add(agent, CreateObject(agent, agent == player ? "Player" : agent.ID, GetSize(agent)));
                }
            }
            // A copy of the keys, because entries are removed inside the loop.
            foreach (Agent agent in new List<Agent>(objects.Keys))
            {
                if (!agents.Contains(agent))
                {
                    UnityEngine.Object.Destroy(objects[agent]);
                    objects.Remove(agent);
                }
            }
            if (shield == null)
            {
                // The box is wider and taller than the body by the margin, e.g. a 1.2 x 1.0 body
                // gives a 2.2 x 2.0 shield. Bullets that touch it report "Shield" to
                // BulletManager.Hit, and an inactive shield touches nothing.
                shield = CreateObject(player, "Shield", new Vector2(player.BodyWidth + SHIELD_MARGIN, player.BodyHeight + SHIELD_MARGIN));
            }
            shield.SetActive(player.ShieldTime > 0);
            shield.transform.position = player.Position;
        }

        private Vector2 GetSize(Agent agent)
        {
            if (agent is Bot)
            {
                return new Vector2(((Bot)agent).BodyWidth, ((Bot)agent).BodyHeight);
            }
            // Anything that is neither a Bot nor a Bullet, so tokens, gets the token size.
            float size = agent is Bullet ? BULLET_SIZE : TOKEN_SIZE;
            return new Vector2(size, size);
        }

        private GameObject CreateObject(Agent agent, string name, Vector2 size)
        {
            GameObject obj = new GameObject(name);
            obj.transform.position = agent.Position;
            obj.AddComponent<BoxCollider2D>().size = size;
            obj.AddComponent<AgentObject>().agent = agent;
            return obj;
        }
    }

    /// <summary>
    /// Follows its agent every frame (a bullet moves by its MoveVelocity) and hands its collisions
    /// to the managers.
    /// </summary>
    public class AgentObject : MonoBehaviour
    {
        public Agent agent;

        void Update()
        {
            if (agent is Bullet)
            {
                // Only bullets are moved here, by velocity times frame time; the positions of
                // other agents are only read.
                agent.Position = agent.Position + agent.MoveVelocity * Time.deltaTime;
            }
            transform.position = agent.Position;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            BulletManager bulletManager = BeanFactory.GetBean<BulletManager>();
            // Only acts while the bullet is still listed in the manager; other.name is then the
            // ID, "Player" or "Shield".
            if (agent is Bullet && bulletManager.GetAgent(agent.ID) != null)
            {
                bulletManager.Hit((Bullet)agent, other.name);
            }
            if (name != "Player")
            {
                return;
            }
            // Each box made by CreateObject carries an AgentObject, so the lookup finds one there.
            Agent target = other.GetComponent<AgentObject>().agent;
            // An enemy that is still listed but no longer alive is passed over.
            if (target is Enemy && ((Enemy)target).IsAlive())
            {
                BeanFactory.GetBean<EnemyManager>().HitPlayer((Enemy)target);
            }
            if (target is Token)
            {
                BeanFactory.GetBean<TokenManager>().Collect((Token)target);
            }
        }
    }
}
