/*
 * Wraps the project's physics layer indices so each layer can give its raw index, for assigning to
 * a GameObject, or its bit mask, for raycast and collision layer filters.
 */
namespace Consts
{
    /// <summary>
    /// The project's physics layers, as set in its tag manager.
    /// </summary>
    public static class Layers
    {
        public struct Layer
        {
            private readonly int index;

            public Layer(int _index)
            {
                index = _index;
            }

            public int Get => index;

            /// <summary>
            /// The mask has only this layer's bit set: layer 9 gives 1 &lt;&lt; 9 = 512.
            /// </summary>
            public int Mask => 1 << index;
        }

        public static readonly Layer CollisionTrigger = new Layer(8);
        public static readonly Layer FoodTrigger = new Layer(9);
        public static readonly Layer NoFoodTrigger = new Layer(10);
        public static readonly Layer PowerTrigger = new Layer(11);
        public static readonly Layer Egg = new Layer(12);
    }
}
