// Stand-in for the spline plug-in the scripts use: a spline is a polyline through its CP000, CP001, …
// children, and two components place objects on it by distance. Written from how the scripts call it.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CurvySpline : MonoBehaviour {
	// Length of the polyline through the control points' current world positions.
	public float Length {
		get {
			List<Vector3> p = ControlPointPositions();
			float length = 0f;
			for (int i = 1; i < p.Count; i++) length += (p[i] - p[i - 1]).magnitude;
			return length;
		}
	}

	// World position at a distance along the spline, clamped to [0, Length].
	public Vector3 Interpolate(float distance) {
		Vector3 position, tangent;
		Evaluate(distance, out position, out tangent);
		return position;
	}

	// Puts target at the distance, looking along the tangent.
	public void Place(Transform target, float distance) {
		Vector3 position, tangent;
		Evaluate(distance, out position, out tangent);
		target.position = position;
		target.rotation = Quaternion.LookRotation(tangent);
	}

	void Evaluate(float distance, out Vector3 position, out Vector3 tangent) {
		List<Vector3> p = ControlPointPositions();
		position = p.Count > 0 ? p[0] : transform.position;
		tangent = Vector3.forward;
		if (!(distance > 0f)) distance = 0f;
		for (int i = 1; i < p.Count; i++) {
			Vector3 segment = p[i] - p[i - 1];
			float length = segment.magnitude;
			if (length <= 0f) continue;
			tangent = segment / length;
			if (distance <= length) { position = p[i - 1] + tangent * distance; return; }
			distance -= length;
			position = p[i];
		}
	}

	// Read afresh on every call, so children added or moved after this component started count.
	List<Vector3> ControlPointPositions() {
		List<KeyValuePair<int, Transform>> points = new List<KeyValuePair<int, Transform>>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			string name = child.name;
			int index;
			if (name != null && name.Length > 2 && name.StartsWith("CP", System.StringComparison.Ordinal)
				&& int.TryParse(name.Substring(2), NumberStyles.None, CultureInfo.InvariantCulture, out index))
				points.Add(new KeyValuePair<int, Transform>(index, child));
		}
		points.Sort((a, b) => a.Key.CompareTo(b.Key));
		List<Vector3> positions = new List<Vector3>(points.Count);
		foreach (KeyValuePair<int, Transform> point in points) positions.Add(point.Value.position);
		return positions;
	}
}

// Keeps its object on Spline at Distance.
public class SplineAlign : MonoBehaviour {
	public CurvySpline Spline;
	public float Distance;

	void Start() { Align(); }
	void Update() { Align(); }

	public void Align() {
		if (Spline != null) Spline.Place(transform, Distance);
	}
}

// Moves its object along Spline only when doUpdate is called; Distance is not clamped (the callers
// read an overshoot past either end), only the placement is.
public class SplineWalkerDistance : MonoBehaviour {
	public CurvySpline Spline;
	public float InitialDistance;
	public float Distance;
	public float Speed;
	public bool FastInterpolation;

	void Start() {
		Distance = InitialDistance;
		Place();
	}

	public void doUpdate() {
		Distance += Speed * Time.deltaTime;
		Place();
	}

	public void Place() {
		if (Spline != null) Spline.Place(transform, Distance);
	}
}
