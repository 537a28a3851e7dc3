// Stand-in for the Unity engine's Camera (UnityEngine). Rotation is not modelled: every camera
// looks straight down world -Y from its transform position, with screen x along world +x and
// screen y along world +z, the screen centre under the camera. A screen point's z is the depth
// below the camera. Orthographic: orthographicSize is half the view height in world units.
// Perspective: fieldOfView is the vertical angle. pixelWidth / pixelHeight are set by the host.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public int pixelWidth { get; set; } = 1920;
        public int pixelHeight { get; set; } = 1080;

        /// <summary>World units per screen pixel at that depth below the camera.</summary>
        private float UnitsPerPixel(float depth)
        {
            float halfHeight = orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            return 2f * halfHeight / pixelHeight;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = UnitsPerPixel(position.z);
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - pixelWidth / 2f) * k, eye.y - position.z, eye.z + (position.y - pixelHeight / 2f) * k);
        }

        /// <summary>Orthographic: straight down from the screen point at the camera's height.
        /// Perspective: from the camera through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.down);
            }
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }
}
