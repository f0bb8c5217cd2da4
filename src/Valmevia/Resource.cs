/*
 * Declares an empty internal class Resource with no members or behavior.
 */
using Valmevia;
using UnityEngine;

namespace Valmevia
{
    class Resource
    {
    }
}
