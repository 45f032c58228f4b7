/*
 * Mutable value-type holder for two values of possibly different types.
 */
namespace Framework.Structures
{
    struct Pair<T, U>
    {
        public T Fst;
        public U Snd;

        public Pair(T fst, U snd)
        {
            Fst = fst;
            Snd = snd;
        }
    }
}
