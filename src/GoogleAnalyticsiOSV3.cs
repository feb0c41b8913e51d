/*
 * Declares a public class with no fields, properties or methods.
 */
using UnityEngine;

public class GoogleAnalyticsiOSV3 {
}
