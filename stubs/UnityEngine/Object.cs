// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform), with Unity's rules: a destroyed object equals null, Awake/Start and
// coroutines run through Engine, Find sees only active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any object is accepted here, and its root is kept across LoadScene; Unity keeps only
            // root objects or components on root objects, and logs a warning for others.
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        /// <summary>Clones a GameObject with its tag, children and components, then calls Awake on them.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // Only a GameObject original is cloned here; Unity also accepts a component, clones
            // its whole GameObject and returns the matching component of the copy.
            GameObject clone = Engine.Clone(original as GameObject, parent, worldPositionStays);
            clone.name = original.name + "(Clone)";
            return clone as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.components.OfType<T>().FirstOrDefault(c => (c as Component).gameObject.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        /// <summary>
        /// The coroutine starts even when its object is inactive; Unity refuses to start one on an
        /// inactive GameObject and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool persistent;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>Activating an object wakes the components under it that have not had Awake yet.</summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // No OnEnable or OnDisable is sent on a change here, whereas Unity sends them to the
            // enabled behaviours under the object.
            if (value && activeInHierarchy) Engine.AwakeUnder(this);
        }

        public T AddComponent<T>() where T : Component, new() { return (T)Engine.Attach(this, new T()); }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children) child.gameObject.Collect(found, includeInactive);
        }

        public static GameObject Find(string name)
        {
            // A name containing '/' is compared here as a whole name; Unity reads it as a path
            // down the hierarchy.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An unknown tag gives an empty array in this stub, unlike Unity, which throws for a
            // tag not defined in the project.
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    /// <summary>Local pose and hierarchy; rotation is kept as a 3x3 matrix, Euler angles in Unity's Z, X, Y order.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform mParent;
        double[] rotation = Euler(Vector3.zero);

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public Transform root { get { return mParent is null ? this : mParent.root; } }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>The child at a path of names joined by '/', active or not; null if there is none.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var part in path.Split('/')) found = found?.children.FirstOrDefault(c => c.name == part);
            return found;
        }

        /// <summary>
        /// Angles read here are rounded to four decimals; Unity returns them unrounded.
        /// </summary>
        public Vector3 localEulerAngles { get { return ToEuler(rotation); } set { rotation = Euler(value); } }

        public Vector3 position
        {
            get { return mParent is null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent is null ? value : mParent.InverseTransformPoint(value); }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = Multiply(rotation, Euler(new Vector3(xAngle, yAngle, zAngle)));
        }

        /// <summary>Re-parents; with worldPositionStays the world pose is kept, as Unity's parent setter does.</summary>
        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = LossyScale();
            double[] worldRotation = WorldRotation();
            if (!(mParent is null)) mParent.children.Remove(this);
            mParent = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = newParent is null ? worldRotation : Multiply(Transpose(newParent.WorldRotation()), worldRotation);
            Vector3 parentScale = newParent is null ? Vector3.one : newParent.LossyScale();
            localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
        }

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + Apply(rotation, new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z));
            return mParent is null ? p : mParent.TransformPoint(p);
        }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Apply(Transpose(rotation), (mParent is null ? point : mParent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        double[] WorldRotation() { return mParent is null ? rotation : Multiply(mParent.WorldRotation(), rotation); }

        Vector3 LossyScale()
        {
            Vector3 s = mParent is null ? Vector3.one : mParent.LossyScale();
            return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
        }

        internal void CopyPose(Transform from)
        {
            localPosition = from.localPosition;
            rotation = from.rotation;
            localScale = from.localScale;
        }

        internal Vector3 Forward(Vector3 direction) { return Apply(WorldRotation(), direction); }

        // R = Ry * Rx * Rz, row-major
        static double[] Euler(Vector3 degrees)
        {
            double x = degrees.x * Math.PI / 180, y = degrees.y * Math.PI / 180, z = degrees.z * Math.PI / 180;
            double[] rx = { 1, 0, 0, 0, Math.Cos(x), -Math.Sin(x), 0, Math.Sin(x), Math.Cos(x) };
            double[] ry = { Math.Cos(y), 0, Math.Sin(y), 0, 1, 0, -Math.Sin(y), 0, Math.Cos(y) };
            double[] rz = { Math.Cos(z), -Math.Sin(z), 0, Math.Sin(z), Math.Cos(z), 0, 0, 0, 1 };
            return Multiply(ry, Multiply(rx, rz));
        }

        static Vector3 ToEuler(double[] r)
        {
            double x = Math.Asin(Math.Clamp(-r[5], -1, 1)), y, z;
            if (Math.Abs(r[5]) > 0.999999)
            {
                y = 0;
                z = Math.Atan2(-r[1], r[0]);
            }
            else
            {
                y = Math.Atan2(r[2], r[8]);
                z = Math.Atan2(r[3], r[4]);
            }
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        static float Degrees(double radians)
        {
            double d = Math.Round(radians * 180 / Math.PI, 4) % 360;
            return (float)(d < 0 ? d + 360 : d + 0.0);
        }

        static double[] Multiply(double[] a, double[] b)
        {
            var m = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return m;
        }

        static double[] Transpose(double[] a) { return new[] { a[0], a[3], a[6], a[1], a[4], a[7], a[2], a[5], a[8] }; }

        static Vector3 Apply(double[] r, Vector3 v)
        {
            return new Vector3((float)(r[0] * v.x + r[1] * v.y + r[2] * v.z), (float)(r[3] * v.x + r[4] * v.y + r[5] * v.z), (float)(r[6] * v.x + r[7] * v.y + r[8] * v.z));
        }
    }
}
