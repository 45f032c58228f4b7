/*
 * Keeps the previous and current value of an input state, so a caller can detect the update on
 * which a condition turns from false to true.
 */
using System;

namespace Gravity
{
    public class EdgeDetector<S>
    {
        S oldState;
        S newState;

        public EdgeDetector(S s) {
            oldState = newState = s;
        }

        public void Update(S state)
        {
            oldState = newState;
            newState = state;
        }

        public bool Edge(Func<S, bool> accessor)
        {
            return accessor(newState) && !accessor(oldState);
        }

        public S State
        {
            get { return newState; }
        }
    }
}
