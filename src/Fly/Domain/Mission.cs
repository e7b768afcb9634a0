using System;
using System.Collections.Generic;

namespace Fly.Domain
{
    /// <summary>
    /// A mission map: sizes and positions in pixels from its top-left corner, y growing downward.
    /// </summary>
    [Serializable]
    public class Mission
    {
        public static readonly float PIXELS_PER_UNIT = 100f;

        public float width;
        public float height;
        public List<Object> buildings = new List<Object>();
        public List<Object> bgItems = new List<Object>();
    }
}
