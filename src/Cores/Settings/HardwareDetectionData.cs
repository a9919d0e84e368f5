/*
 * Loads a list of quality tiers from a single data asset and tests which tiers the current
 * hardware meets. A tier either matches unconditionally when marked default or needs four hardware
 * minimums. Device reads Qualities after Load to pick a tier. Apply then switches Unity's quality
 * level to that tier's graphic level.
 */
using Cores;
using Sirenix.OdinInspector;
using SmartUnity;
using System.Collections.Generic;
using UnityEngine;

namespace Cores.Settings
{
	[ScriptableObjectSingle("Datas")]
	public class HardwareDetectionData : SmartUnity.ScriptableObjectSingle<HardwareDetectionData>
	{
		[System.Serializable]
		public class Quality
		{
			[SerializeField] string name;
			public string Name { get { return name; } }

			[SerializeField] bool defaultQuality;
			public bool DefaultQuality { get { return defaultQuality; } }

			[SerializeField] int graphicLevel;
			public int GraphicLevel { get { return graphicLevel; } }
			[SerializeField] bool cameraEffect;
			public bool CameraEffect { get { return cameraEffect; } }

			[SerializeField, FoldoutGroup("IOs"), HideIf("defaultQuality")] int minIosBenchmark;
			public int MinIosBenchmark { get { return minIosBenchmark; } }

			[SerializeField, FoldoutGroup("Android"), HideIf("defaultQuality")] int minAndroidCpuFrequency;
			public int MinAndroidCpuFrequency { get { return minAndroidCpuFrequency; } }
			[SerializeField, FoldoutGroup("Android"), HideIf("defaultQuality")] int minAndroidMemorySize;
			public int MinAndroidMemorySize { get { return minAndroidMemorySize; } }
			[SerializeField, FoldoutGroup("Android"), HideIf("defaultQuality")] int minAndroidGraphicsMemorySize;
			public int MinAndroidGraphicsMemorySize { get { return minAndroidGraphicsMemorySize; } }
			[SerializeField, FoldoutGroup("Android"), HideIf("defaultQuality")] int minAndroidMaxTextureSize;
			public int MinAndroidMaxTextureSize { get { return minAndroidMaxTextureSize; } }

			public bool Match()
			{
				if (defaultQuality)
					return true;

				// Processor power is core count times MHz: 8 cores at 2000 MHz give 16000, which
				// is compared with minAndroidCpuFrequency. All four minimums must hold, and the
				// memory sizes are in MB as SystemInfo reports them.
				if (SystemInfo.processorCount * SystemInfo.processorFrequency >= minAndroidCpuFrequency
					&& SystemInfo.systemMemorySize >= minAndroidMemorySize
					&& SystemInfo.graphicsMemorySize >= minAndroidGraphicsMemorySize
					&& SystemInfo.maxTextureSize >= minAndroidMaxTextureSize)
				{
					return true;
				}

				return false;
			}
			public void Apply()
			{
				// The true argument also applies expensive changes such as anti-aliasing, which
				// can cause a brief hitch.
				QualitySettings.SetQualityLevel(graphicLevel, true);
			}
		}

		[SerializeField] List<Quality> qualities;

		static List<Quality> _qualities;
		public static List<Quality> Qualities { get { return _qualities; } }

		public static void Load()
		{
			LoadResource();
			// Replaces the loaded asset with a runtime copy, so changes made to the tiers during
			// play do not touch the asset itself.
			_instance = Instantiate(_instance);
			_qualities = _instance.qualities;
		}
	}
}
