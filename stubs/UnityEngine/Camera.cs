// Stand-in for UnityEngine's Camera (nothing is rendered; only the projection math is kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public bool orthographic;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera[] allCameras
        {
            get
            {
                var l = new List<Camera>();
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.gameObject.activeInHierarchy) l.Add(c);
                return l.ToArray();
            }
        }
        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                var all = allCameras;
                foreach (var c in all) if (c.CompareTag("MainCamera")) return c;
                // Falling back to any enabled camera differs from Unity, whose Camera.main gives
                // null when no enabled camera is tagged MainCamera.
                return all.Length > 0 ? all[0] : null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        public float aspect { get { var r = pixelRect; return r.height > 0 ? r.width / r.height : 1; } }

        // Half extents of the view at distance z in front of the camera.
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var h = Half(l.z);
            var r = pixelRect;
            return new Vector3(r.x + (l.x / h.x + 1) * 0.5f * r.width, r.y + (l.y / h.y + 1) * 0.5f * r.height, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var r = pixelRect;
            var h = Half(p.z);
            var l = new Vector3(((p.x - r.x) / r.width * 2 - 1) * h.x, ((p.y - r.y) / r.height * 2 - 1) * h.y, p.z);
            return transform.position + transform.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            var d = orthographic ? transform.rotation * Vector3.forward : o - transform.position;
            return new Ray(o, d.normalized);
        }
    }
}
