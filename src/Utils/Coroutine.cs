/*
 * Static wrappers that start, stop or stop all coroutines on the singleton instance. They let code
 * without its own MonoBehaviour run coroutines.
 */
using System.Collections;
using SmartUnity;

namespace Utils
{
    [DEPRECATEDSingleton(true)]
    public class Coroutine : DEPRECATEDSingleton<Coroutine>
    {
        #region Public Static Methods

        public static void Start(IEnumerator _iEnumerator)
        {
            Instance.StartCoroutine(_iEnumerator);
        }

        public static void Stop(IEnumerator _iEnumerator)
        {
            // Unity stops only the coroutine started with this same enumerator object.
            Instance.StopCoroutine(_iEnumerator);
        }

        public static void StopAll()
        {
            Instance.StopAllCoroutines();
        }

        #endregion
    }
}
