/*
 * Wraps the integer id that Coroutine assigns; equality and hashing use only that id, so copies of
 * one handle compare equal.
 */
namespace SmartUnity
{
    /// <summary>
    /// Names one coroutine of Coroutine; the default handle names none.
    /// </summary>
    public struct CoroutineHandle
    {
        private readonly int id;

        public CoroutineHandle(int _id)
        {
            id = _id;
        }

        public static bool operator ==(CoroutineHandle _a, CoroutineHandle _b)
        {
            return _a.id == _b.id;
        }

        public static bool operator !=(CoroutineHandle _a, CoroutineHandle _b)
        {
            return _a.id != _b.id;
        }

        public override bool Equals(object _other)
        {
            return _other is CoroutineHandle handle && handle.id == id;
        }

        public override int GetHashCode()
        {
            // The id itself serves as the hash, so equal handles hash alike.
            return id;
        }
    }
}
