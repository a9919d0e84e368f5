using System.Collections.Generic;

namespace SmartUnity
{
    /// <summary>
    /// A global single instance that keeps a registry of the objects it drives.
    /// </summary>
    public abstract class DEPRECATEDSingletonManager<TManager, TObject> : DEPRECATEDSingleton<TManager> where TManager : DEPRECATEDSingletonManager<TManager, TObject>
    {
        protected List<TObject> objects = new List<TObject>();

        public virtual void AddObject(TObject _object)
        {
            objects.AddIfNotContains(_object);
        }

        public virtual void RemoveObject(TObject _object)
        {
            objects.Remove(_object);
        }
    }
}
