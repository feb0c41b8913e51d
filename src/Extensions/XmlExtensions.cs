using System;
using System.Xml;
using UnityEngine;

namespace Extensions
{
	/// <summary>
	/// xml node extensions
	/// </summary>
	public static class XmlExtensions
	{
		/// <summary>
		/// Finds the child node.
		/// </summary>
		/// <returns>
		/// The child node.
		/// </returns>
		/// <param name='name'>
		/// Name.
		/// </param>
    	public static XmlNode FindChildNode(this XmlNode value, string name)
    	{
        	// Scans direct children only and returns the first whose Name matches exactly,
        	// case-sensitive, or null.
        	for (var child = value.FirstChild; child != null; child = child.NextSibling)
        	{
            	if (child.Name.Equals(name))
            	{
                	return child;
            	}
        	}

        	return null;
    	}
	}
}
