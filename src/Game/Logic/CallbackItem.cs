/*
 * A plain record of one scheduled call: the delegate, its delay, the time still left, whether it
 * repeats, and an optional argument.
 */
namespace Game.Logic
{
    /// <summary>
    /// One callback waiting in GameTimer; LeftTime counts down from Delay.
    /// </summary>
    public class CallbackItem
    {
        public System.Delegate Callback { get; }
        public float Delay { get; }
        public float LeftTime { get; set; }
        public object Param { get; }
        /// <summary>
        /// Tells a null Param passed on purpose apart from no argument; only the four-argument
        /// constructor sets it.
        /// </summary>
        public bool HasParam { get; }
        public bool Repeat { get; }

        public CallbackItem(System.Delegate callback, float delay, bool repeat)
        {
            Callback = callback;
            Delay = delay;
            LeftTime = delay;
            Repeat = repeat;
        }

        public CallbackItem(System.Delegate callback, float delay, object param, bool repeat) : this(callback, delay, repeat)
        {
            Param = param;
            HasParam = true;
        }
    }
}
