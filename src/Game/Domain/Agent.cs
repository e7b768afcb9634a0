/*
 * Base entity with a random ID, transform values, velocity limits and a string-keyed bag of extra
 * attributes. Attributes can be stored under an explicit name or, through the typed overloads,
 * under the value's full runtime type name. GetAttr<T> therefore finds what SetAttr(obj) stored
 * only for that exact type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Domain
{
    public class Agent
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Prefab { get; set; }
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
        public Vector3 Scale { get; set; }
        public Vector3 MoveVelocity { get; set; }
        public float MaxMoveVelocity { get; set; }
        public Vector3 RotateVelocity { get; set; }
        public float MaxRotateVelocity { get; set; }
        private IDictionary<string, object> attrs;

        public Agent()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            ID = Guid.NewGuid().ToString("N");
            Position = Vector3.zero;
            Rotation = Quaternion.identity;
            Scale = Vector3.one;
            MoveVelocity = Vector3.zero;
            MaxMoveVelocity = 0;
            RotateVelocity = Vector3.zero;
            MaxRotateVelocity = 0;
            attrs = new Dictionary<string, object>();
        }

        public void SetAttr(string name, object obj)
        {
            // Removing first lets a repeated name overwrite its value instead of making
            // Dictionary.Add throw.
            attrs.Remove(name);
            attrs.Add(name, obj);
        }

        public void RemoveAttr(string name)
        {
            attrs.Remove(name);
        }

        public object GetAttr(string name)
        {
            // A missing name gives null rather than throwing.
            if (attrs.ContainsKey(name))
            {
                return attrs[name];
            }
            return null;
        }

        public void SetAttr(object obj)
        {
            // The key is the runtime type, so a subclass instance is not found by GetAttr of its
            // base type. A null obj throws here.
            Type type = obj.GetType();
            SetAttr(type.FullName, obj);
        }

        public T GetAttr<T>()
        {
            Type type = typeof(T);
            // A missing entry casts null, which yields null for reference types but throws for
            // non-nullable value types.
            return (T)GetAttr(type.FullName);
        }
    }
}
