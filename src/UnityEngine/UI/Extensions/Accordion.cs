/*
 * An accordion group component that only stores transition settings as serialized fields behind
 * properties: Instant or Tween, and a duration defaulting to 0.3 seconds. Adding it also brings
 * the required VerticalLayoutGroup, ContentSizeFitter and ToggleGroup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
	[RequireComponent(typeof(VerticalLayoutGroup))]
	[RequireComponent(typeof(ContentSizeFitter))]
	[RequireComponent(typeof(ToggleGroup))]
	public class Accordion : MonoBehaviour
	{
		public enum Transition
		{
			Instant,
			Tween
		}

		[SerializeField]
		Transition m_Transition;
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

		[SerializeField]
		float m_TransitionDuration = 0.3f;
		public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
	}
}
