// Stand-in for TouchScript's gestures: there is no touch screen here, so the host moves the touches
// (ScreenTransformGesture.Move) or taps (TapGesture.Tap) and the gesture works out its deltas and events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public GestureStateChangeEventArgs(Gesture.GestureState state) { State = state; }

        public Gesture.GestureState State { get; }
    }

    public class Gesture : MonoBehaviour
    {
        public enum GestureState { Began, Changed, Ended, Recognized }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;

        public int NumTouches { get; protected set; }
        public Vector2 ScreenPosition { get; protected set; }
        public Vector2 PreviousScreenPosition { get; protected set; }

        protected void SetState(GestureState state) { StateChanged?.Invoke(this, new GestureStateChangeEventArgs(state)); }
    }

    public class ScreenTransformGesture : Gesture
    {
        public float DeltaScale { get; private set; } = 1;
        public Vector3 DeltaPosition { get; private set; }

        /// <summary>Host: the touches move from one set of screen points to another (one finger drags, two pinch).</summary>
        public void Move(Vector2[] from, Vector2[] to)
        {
            NumTouches = to.Length;
            PreviousScreenPosition = Centre(from);
            ScreenPosition = Centre(to);
            DeltaPosition = (Vector3)ScreenPosition - PreviousScreenPosition;
            DeltaScale = to.Length == 2 ? Spread(to) / Spread(from) : 1;
            SetState(GestureState.Began);
            SetState(GestureState.Changed);
            SetState(GestureState.Ended);
        }

        static Vector2 Centre(Vector2[] points) { return new Vector2(points.Average(p => p.x), points.Average(p => p.y)); }

        static float Spread(Vector2[] points) { return (float)Math.Sqrt(Math.Pow(points[0].x - points[1].x, 2) + Math.Pow(points[0].y - points[1].y, 2)); }
    }

    public class TapGesture : Gesture
    {
        readonly List<float> taps = new List<float>();

        public int NumberOfTapsRequired = 1;
        public float TimeLimit = float.PositiveInfinity;

        public event EventHandler<EventArgs> Tapped;

        /// <summary>Host: one finger taps; Tapped fires once the required taps fall within TimeLimit.</summary>
        public void Tap(Vector2 position)
        {
            NumTouches = 1;
            PreviousScreenPosition = ScreenPosition;
            ScreenPosition = position;
            taps.RemoveAll(t => Time.time - t > TimeLimit);
            taps.Add(Time.time);
            if (taps.Count < NumberOfTapsRequired) return;
            taps.Clear();
            SetState(GestureState.Recognized);
            Tapped?.Invoke(this, EventArgs.Empty);
        }
    }
}
