/*
 * A global slot for the Camera entity, which stays null until some code assigns it.
 */
namespace Telretor.Managers
{
    public static class CameraManager
    {
        public static Entities.Camera camera;
    }
}
