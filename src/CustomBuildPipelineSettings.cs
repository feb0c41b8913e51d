/*
 * Holds build settings, a version string and a flag, in an XML document loaded from a Resources
 * text asset, behind a lazily created single instance. Load parses the asset, creates any missing
 * settings, version or assetsBundles element, and caches their text in fields. The static setters
 * update both the field and its XML node, so XmlData shows the edits.
 */
using UnityEngine;
using System.Xml;

using Extensions;

public class CustomBuildPipelineSettings
{
	public const string settingsFileName = "CustomBuildPipelineSettings";
	public const string settingsFilePath = "/CustomBuildPipeline/Resources/CustomBuildPipelineSettings.xml";

	protected XmlDocument xmlDoc;
	protected XmlNode root;
	protected XmlNode versionNode;
	protected XmlNode assetsBundlesNode;

	protected bool isDisableAssetsBundles = false;

	protected string buildVersion = string.Empty;

	private static CustomBuildPipelineSettings mInstance = null;
	public static CustomBuildPipelineSettings Instance {
		get {
			// Load runs only on first access.
			if(mInstance == null) {
				mInstance = new CustomBuildPipelineSettings();
				mInstance.Load();
			}
			return mInstance;
		}
	}

	public void Load()
	{
		xmlDoc = new XmlDocument();
		TextAsset xmlAsset = Resources.Load(settingsFileName) as TextAsset;

		// With no asset the document stays empty and every node below is created fresh.
		if (xmlAsset != null) {
			xmlDoc.LoadXml(xmlAsset.text);
		}

		root = xmlDoc.FindChildNode("settings");
		if (root == null) {
			root = xmlDoc.CreateNode(XmlNodeType.Element, "settings", null);
			xmlDoc.AppendChild(root);
		}

		versionNode = root.FindChildNode("version");
		if (versionNode == null) {
			versionNode = xmlDoc.CreateNode(XmlNodeType.Element, "version", null);
			root.AppendChild(versionNode);
		}

		assetsBundlesNode = root.FindChildNode("assetsBundles");
		if (assetsBundlesNode == null) {
			assetsBundlesNode = xmlDoc.CreateNode(XmlNodeType.Element, "assetsBundles", null);
			root.AppendChild(assetsBundlesNode);
		}

		buildVersion = versionNode.InnerXml;
		// Text that fails to parse, such as an empty node, leaves the flag false.
		bool.TryParse(assetsBundlesNode.InnerXml, out isDisableAssetsBundles);
	}

	public static string BuildVersion {
		get {
			return Instance.buildVersion;
		}
		set {
			Instance.buildVersion = value;
			Instance.versionNode.InnerXml = value;
		}
	}
	public static bool IsDisableAssetsBundles {
		get {
			return Instance.isDisableAssetsBundles;
		}
		set {
			Instance.isDisableAssetsBundles = value;
			// ToString gives "True" or "False", which TryParse reads back.
			Instance.assetsBundlesNode.InnerXml = value.ToString();
		}
	}

	public static string XmlData { get { return Instance.xmlDoc.InnerXml; } }
}
