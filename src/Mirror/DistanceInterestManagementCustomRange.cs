/*
 * A network component that holds only a visibility range, 100 by default. Only one such component
 * can be added to a GameObject.
 */
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Network/ Interest Management/ Distance/Distance Custom Range")]
	[HelpURL("https://mirror-networking.gitbook.io/docs/guides/interest-management")]
	public class DistanceInterestManagementCustomRange : NetworkBehaviour
	{
		[Tooltip("The maximum range that objects will be visible at.")]
		public int visRange = 100;
	}
}
