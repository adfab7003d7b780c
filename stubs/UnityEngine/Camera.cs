// Stand-in for UnityEngine's Camera (no engine here): a perspective projection from the camera's transform onto the Screen size; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_cameras = new List<Camera>();
        public Camera() { s_cameras.Add(this); }

        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                s_cameras.RemoveAll(c => c.m_destroyed);
                foreach (var c in s_cameras)
                    if (c.gameObject is not null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
        static float Aspect { get { return (float)Screen.width / Screen.height; } }

        // Pixels from the bottom left; z is the distance along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = p.z * TanHalf;
            return new Vector3((p.x / (h * Aspect) + 1) / 2 * Screen.width, (p.y / h + 1) / 2 * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalf;
            var p = new Vector3((2 * position.x / Screen.width - 1) * h * Aspect, (2 * position.y / Screen.height - 1) * h, position.z);
            return transform.position + transform.rotation * p;
        }
    }
}
