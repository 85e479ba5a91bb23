/*
 * Tags a scene object with a Task chosen in the inspector, read-only at runtime.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Game.Tasks
{
#pragma warning disable 0649
    public class TaskAnchor : MonoBehaviour
	{
		[SerializeField] private Task _task;

		public Task Task { get { return _task; } }
	}
}
