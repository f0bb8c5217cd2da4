/*
 * Window subclass that only passes Open through to the base Window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valmevia
{
    public class LoadingWindow : Window
    {
        public override void Open(object[] args)
        {
            base.Open(args);
        }
    }

}
