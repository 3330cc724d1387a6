// Stand-in for the SocialConnector plug-in (share sheet): Share prints the text and the image path.
using System;

namespace SocialConnector
{
	public class SocialConnector
	{
		public static void Share(string text, string url = null, string textureUrl = null)
		{
			Console.WriteLine("share: " + text);
			Console.WriteLine("share image: " + textureUrl);
		}
	}
}
