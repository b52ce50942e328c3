/*
 * Show/hide states, including the two in-between transition states.
 */
namespace TorvoLor.Framework
{
    public enum ShowAndHideState { Shown, IsShowing, IsHiding, Hidden }
}
