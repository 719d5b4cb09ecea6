// Stand-in for Unity's Transform: a position, rotation and scale relative to the parent, with
// Unity's conventions (local Rotate multiplies on the right; right = rotation * (1, 0, 0)).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Placement here works as in Unity and the file comment: local position, rotation and scale,
	/// with world values obtained by composing up the parent chain.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (_parent != null)
				_parent.children.Remove(this);
			_parent = newParent;
			if (_parent != null)
				_parent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Multiplies parent and local scales axis by axis and ignores rotation. Unity builds
			// lossyScale from the world matrix, so the two differ under a rotated parent with
			// non-uniform scale.
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = _parent == null ? point : _parent.InverseTransformPoint(point);
			Vector3 v = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}

		/// <summary>Turns forward to the point; a point at the position itself leaves the rotation as it is.</summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		/// <summary>Rotates about an axis of its own (local space).</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			_localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index outside the children throws ArgumentOutOfRangeException from the list in this
		/// stub, where Unity throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A direct child by name ("a/b" walks down).</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in current.children)
					if (child.gameObject.name == part)
					{
						found = child;
						break;
					}
				if (found == null)
					return null;
				current = found;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
