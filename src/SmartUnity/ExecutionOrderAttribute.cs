using System;

namespace SmartUnity
{
    /// <summary>
    /// The script execution order of a behaviour: lower runs first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecutionOrderAttribute : Attribute
    {
        public ExecutionOrderAttribute(int _order)
        {
        }
    }
}
