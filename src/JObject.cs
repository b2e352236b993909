using System;
using UnityEngine;


namespace Zensator
{
	/// <summary>
	/// Base for the game's behaviours: overridable engine messages, transform shortcuts, turning
	/// about the vertical axis and stepwise moves toward a point.
	/// </summary>
	public class JObject : MonoBehaviour
	{
		public Vector3 Position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Vector3 LocalPosition
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		public Quaternion Rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public virtual void Awake() { }
		public virtual void OnEnable() { }
		public virtual void OnDisable() { }
		public virtual void OnDestroy() { }

		public void LookAt(JObject target, bool smooth, float speed = 5.0f)
		{
			LookAt(target.Position, smooth, speed);
		}

		/// <summary>
		/// Turns about the vertical axis only. Smooth turns close speed * deltaTime of the
		/// remaining angle each call (all of it at once past 1); otherwise the turn is immediate.
		/// </summary>
		public void LookAt(Vector3 target, bool smooth, float speed = 5.0f)
		{
			var pos = Position;
			float dx = target.x - pos.x;
			float dz = target.z - pos.z;
			if (dx == 0.0f && dz == 0.0f)
				return;

			var euler = transform.eulerAngles;
			float yaw = (float)(Math.Atan2(dx, dz) * 180.0 / Math.PI);
			if (smooth == true)
				yaw = euler.y + Mathf.DeltaAngle(euler.y, yaw) * Mathf.Clamp(speed * Time.deltaTime, 0.0f, 1.0f);

			transform.eulerAngles = new Vector3(euler.x, yaw, euler.z);
		}

		/// <summary>
		/// Moves at most max_distance toward target; true once it is there.
		/// </summary>
		public bool MoveTowards(Vector3 target, float max_distance)
		{
			Position = Vector3.MoveTowards(Position, target, max_distance);
			return Position == target;
		}

		/// <summary>
		/// Like MoveTowards on the ground plane: the height stays as it is. With look_at the object
		/// faces where it goes. It has arrived once it is within arrive_distance of the target.
		/// </summary>
		public bool MoveTowardsXZ(Vector3 target, float max_distance, bool look_at = true, float arrive_distance = 0.0f)
		{
			var pos = Position;
			var flat_target = new Vector3(target.x, pos.y, target.z);
			if (look_at == true)
				LookAt(flat_target, false);

			bool arrived = MoveTowards(flat_target, max_distance);
			return arrived || Vector3.Distance(Position, flat_target) <= arrive_distance;
		}

		/// <summary>
		/// Destroys this object's GameObject at the end of the frame.
		/// </summary>
		public void Destroy()
		{
			GameObject.Destroy(gameObject);
		}
	}
}
