/// <summary>
/// The Android store a build is made for; it picks the store links for rating and promotion.
/// </summary>
public enum AndroidSubPlatform { GooglePlay, SamsungGalaxyApps, Amazon, AmazonUnderground }
