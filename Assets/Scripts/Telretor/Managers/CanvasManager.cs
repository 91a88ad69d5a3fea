/*
 * A global slot for the canvas Node, which stays null until some code assigns it.
 */
using Telretor.Entities;

namespace Telretor.Managers
{
    public static class CanvasManager
    {
        public static Node canvas;
    }
}
