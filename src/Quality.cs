/*
 * Picks a quality tier at start from the screen and hardware, then applies it. Applying a tier
 * sets the global shader LOD, points the shared UI atlas, game atlas and font at that tier's
 * assets, and selects a quality level. ChangeQuality later cycles Bad to Normal to Good and back
 * to Bad, applying each step and returning the new name. Instance and Level are static so other
 * code can read the current choice.
 */
using UnityEngine;

[System.Serializable]
public class AdditionQualitySettings
{
    public int QualitySettingIndex;
    public UIAtlas UIAtlasRef;
    public UIAtlas GameAtlasRef;
    public UIFont FontRef;
    public int ShaderLOD = 200;
}

public class Quality : MonoBehaviour
{
    static public Quality Instance;
	public UIAtlas UIAtlasInstance;
    public UIAtlas GameAtlasInstance;
    public UIFont FontInstance;

    public AdditionQualitySettings BadAdditionQualitySettings;
    public AdditionQualitySettings NormalAdditionQualitySettings;
    public AdditionQualitySettings GoodAdditionQualitySettings;

    static public QualityLevels Level = QualityLevels.Good;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Start replaces the Good default: a tablet at least 1000 pixels wide drops to Bad, but a
        // device with two or more cores, over 1000 MB of memory, a gyroscope and over 256 MB of
        // graphics memory ends on Normal because that check runs last. Good is never chosen here.
        Level = QualityLevels.Normal;

        if(Screen.currentResolution.width >= 1000 && AndroidUtils.IsTablet)
        {
            Level = QualityLevels.Bad;
        }

        if (SystemInfo.processorCount >= 2 && SystemInfo.systemMemorySize > 1000
            && SystemInfo.supportsGyroscope && SystemInfo.graphicsMemorySize > 256)
        {
            Level = QualityLevels.Normal;
        }

        switch(Level)
        {
            case QualityLevels.Bad:
                ApplyQualityOption(BadAdditionQualitySettings);
                break;
            case QualityLevels.Normal:
                ApplyQualityOption(NormalAdditionQualitySettings);
                break;
            case QualityLevels.Good:
                ApplyQualityOption(GoodAdditionQualitySettings);
                break;
        }
    }

    void ApplyQualityOption(AdditionQualitySettings aqo)
    {
        // Setting replacement sends everything that uses these atlas and font instances to the
        // tier's assets.
        Shader.globalMaximumLOD = aqo.ShaderLOD;
        UIAtlasInstance.replacement = aqo.UIAtlasRef;
        GameAtlasInstance.replacement = aqo.GameAtlasRef;
        FontInstance.replacement = aqo.FontRef;
        QualitySettings.SetQualityLevel(aqo.QualitySettingIndex, true);
    }

    public string ChangeQuality()
    {
        switch(Level)
        {
            case QualityLevels.Bad:
                ApplyQualityOption(NormalAdditionQualitySettings);
                Level = QualityLevels.Normal;
                return "Normal";
            case QualityLevels.Normal:
                ApplyQualityOption(GoodAdditionQualitySettings);
                Level = QualityLevels.Good;
                return "Good";
            case QualityLevels.Good:
                ApplyQualityOption(BadAdditionQualitySettings);
                Level = QualityLevels.Bad;
                return "Bad";
        }
        return "error";
    }
}
