/*
 * Declares an empty sharing class that has no members of its own.
 */
using UnityEngine;

namespace NativeSharings
{
    public class FacebookSharing
    {
    }
}
