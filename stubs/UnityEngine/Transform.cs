// Stand-in for UnityEngine.Transform: hierarchy, local and world position/rotation/scale, directions,
// Find/GetChild, SetParent, LookAt, Rotate, Translate. Part of the plain engine stand-in.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a tree of transforms that stores only local position, rotation and scale; world values
    /// are worked out on each read by walking up the parents, and world setters turn a value back
    /// into local ones.
    /// </summary>
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_transform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parent_transform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parent_transform == null ? this : parent_transform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// An index out of range throws the ArgumentOutOfRangeException of List in this stub,
        /// unlike Unity, which throws a UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was_active = gameObject.activeInHierarchy;
            if (parent_transform != null)
                parent_transform.children.Remove(this);
            parent_transform = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (gameObject.registered && was_active != gameObject.activeInHierarchy)
            {
                if (was_active)
                    Engine.Deactivate(gameObject);
                else
                    Engine.Activate(gameObject);
            }
        }

        public Vector3 position
        {
            get { return parent_transform == null ? localPosition : parent_transform.TransformPoint(localPosition); }
            set { localPosition = parent_transform == null ? value : parent_transform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent_transform == null ? localRotation : parent_transform.rotation * localRotation; }
            set { localRotation = parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parent_transform == null ? localScale : Vector3.Scale(parent_transform.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 d)
        {
            return rotation * d;
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public Vector3 TransformVector(Vector3 v)
        {
            return rotation * Vector3.Scale(lossyScale, v);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parent_transform)
                if (t == p)
                    return true;
            return false;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Vector3 target)
        {
            LookAt(target, Vector3.up);
        }

        public void LookAt(Vector3 target, Vector3 up)
        {
            Vector3 dir = target - position;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir, up);
        }

        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self)
                localRotation = localRotation * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            Rotate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(angle, relativeTo == Space.Self ? TransformDirection(axis) : axis);
            rotation = q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 v, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? TransformDirection(v) : v;
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }
    }
}
