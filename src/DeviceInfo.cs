/*
 * Ratios for ad margins, taken from the screen.
 */
using UnityEngine;

public static class DeviceInfo
{
	// 画面幅を360dpとみなす（dpiは使わず画面幅だけから求める簡単な形）
	const float baseWidth = 360f;

	// 画面のピクセル → nendの余白(dp)
	public static float DpiRatio { get { return baseWidth / Screen.width; } }

	// dp → WebViewの余白(ピクセル)
	public static float WebDpiRatio { get { return Screen.width / baseWidth; } }
}
