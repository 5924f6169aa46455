/*
 * Empty MonoBehaviour; its Awake does nothing, so attaching it has no effect.
 */
using UnityEngine;

namespace DORDETEC.HK
{
	public class AdaptLayoutController : MonoBehaviour
	{
		private void Awake()
		{
			
		}
		
	}	
}
