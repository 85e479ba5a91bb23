/*
 * Exposes inspector fields for a web view demo: a URL, multi-line HTML text, JavaScript, an
 * evaluation string, and URL schemes that default to unity, mailto and tel.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class WebViewDemo : NPDisabledFeatureDemo
	{
		#region Fields

		[SerializeField]
		private string		m_url;

		[SerializeField, Multiline(6)]
		private string		m_HTMLString;

		[SerializeField]
		private string		m_javaScript;

		[SerializeField]
		private string		m_evalString;

		[SerializeField]
		private string[]   	m_schemeList	= new string[] { 
			"unity", 
			"mailto", 
			"tel" 
		};

		#endregion
	}
}
