/*
 * Singleton manager whose constructor, Initialize and Release are all empty.
 */
using UnityEngine;

namespace Valmevia
{
    public class DropManager : MonoSingleton<DropManager>
    {
        public DropManager()
        {

        }

        public override void Initialize()
        {
        }

        public override void Release()
        {
        }

    }
}
