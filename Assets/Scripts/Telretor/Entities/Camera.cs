/*
 * Node wrapper that returns the first UnityEngine.Camera on itself or its children.
 */
namespace Telretor.Entities
{
    public class Camera : Node
    {
        public UnityEngine.Camera GetCamera()
        {
            return GetComponentInChildren<UnityEngine.Camera>();
        }
    }
}
