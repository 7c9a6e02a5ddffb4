/*
 * Holds a dialog outcome: the accepted flag, the entered text and whether it was saving.
 */
using System;

namespace WelriZa.Client
{
    public class DialogClosedArgs : EventArgs
    {
        public bool accepted;
        public string text;
        public bool saving;
    }
}
