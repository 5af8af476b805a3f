/*
 * Extension methods on GameObject: Show switches the renderer, collider and audio components of
 * the object and its children, and AnimateFloat forwards to Animator.Float.
 */
using UnityEngine; 

namespace ExtensionMethods 
{
	public static class GameObjectExtensions
	{
		public static void Show(this GameObject go, bool show)
		{
			if(go.renderer!=null)
				go.renderer.enabled=show; 
			
			if(go.collider!=null) 
				go.collider.enabled=show; 
			
			if(go.audio!=null) 
				go.audio.enabled=show; 
			
			// GetComponentsInChildren includes the object itself, so the object's own components
			// are set a second time.
			Transform[] children = go.GetComponentsInChildren<Transform>(); 
			
			if(children!=null)
			{
				foreach(Transform child in children)
				{
					if(child.renderer!=null)
						child.renderer.enabled=show;

					if(child.collider!=null)
						child.collider.enabled=show;

					if(child.audio!=null)
						child.audio.enabled=show;
				}
			}
		}
		
		public static void Show(this GameObject go)
		{
			go.Show(true); 
		}
		
		public static void AnimateFloat(this GameObject target, string type, string property, float value, float time)
		{
			Animator.Float(target, type, property, value, time); 
		}
	} 
}
