/*
 * Declares a sharing class whose only member is an empty public constructor.
 */
using UnityEngine;

namespace NativeSharings
{
    public class TizenSharing
    {
        public TizenSharing()
        {

        }

    }
}
