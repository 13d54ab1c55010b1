using System.IO;
using UnityEngine;

/// <summary>
/// 전역 변수를 담당하는 클래스입니다.
/// </summary>
public static class Global
{
    /// <summary>
    /// Sound mixer channels; the value indexes Global.sound.audioMixer.
    /// </summary>
    public enum SoundChannel { Bypass, SFX, BGM }

    //-------------------------------------------------------
    // Members
    //-------------------------------------------------------

    /// <summary>
    /// 초기화 여부 입니다.
    /// </summary>
    private static bool isInitialized = false;

    /// <summary>
    /// 플레이어 정보 객체 입니다.
    /// </summary>
    public static PlayerInfo playerInfo = null;

    /// <summary>
    /// 시스템 정보 객체 입니다.
    /// </summary>
    public static SystemManager system = null;

    /// <summary>
    /// 환경 설정 객체 입니다.
    /// </summary>
    public static Config config = null;

    /// <summary>
    /// 사운드 매니저 객체 입니다.
    /// </summary>
    public static Sound.SoundManager sound = null;

    /// <summary>
    /// 문자열 정보 객체 입니다.
    /// </summary>
    public static StringManager strings = null;

    /// <summary>
    /// 대사 정보 객체 입니다.
    /// </summary>
    public static SubtitleManager subtitles = null;

    /// <summary>
    /// 아이템 정보 객체 입니다.
    /// </summary>
    public static ItemManager itemManager = null;

    /// <summary>
    /// 쪽지 정보 객체 입니다.
    /// </summary>
    public static MailManager mailManager = null;

    /// <summary>
    /// 쪽지 시간 정보 객체 입니다.
    /// </summary>
    public static MailTimeManager mailTimeManager = null;

    /// <summary>
    /// 문서 정보 객체 입니다.
    /// </summary>
    public static DocumentManager documentManager = null;

    /// <summary>
    /// 튜토리얼 정보 객체 입니다.
    /// </summary>
    public static TutorialManager tutorialManager = null;

    /// <summary>
    /// 버전 명칭
    /// </summary>
    public static string version = "N/A";

    /// <summary>
    /// Debug 정보 표시 
    /// </summary>
    public static bool showDebugInfo = true;

    //-------------------------------------------------------
    // Methods
    //-------------------------------------------------------

    /// <summary>
    /// 초기화 합니다.
    /// </summary>
    /// <returns>성공하면 True 실패하면 False</returns>
    public static bool Create()
    {
        // A second call returns false without running setup again. Destroy clears the flag, so
        // Create can then run again.
        if (isInitialized == true)
        {
            return false;
        }

        // 일반 Create
        CreateCommon();
        
        // true로 변경
        isInitialized = true;

        return true;
    }

    /// <summary>
    /// 디버그 Scene을 위한 초기화 합니다.
    /// </summary>
    /// <returns>성공하면 True 실패하면 False</returns>
    public static bool CreateDebug()
    {
        if (isInitialized == true)
        {
            return false;
        }

        // 일반 Create
        CreateCommon();
        
        // true로 변경
        isInitialized = true;

        return true;
    }

    /// <summary>
    /// Order matters. UpdatePlayerSettings returns early unless system and config exist, and
    /// LoadDataFiles reads config.language. Destroy leaves system and config set, so a later Create
    /// reuses them and does not read config.dat again.
    /// </summary>
    private static void CreateCommon()
    {
        // 시스템 매니저
        CreateSystemMamager();

        // 환경설정 (셋팅 매니저)
        CreateConfig();

        // 플레이어 설정
        UpdatePlayerSettings();

        // 버전
        LoadVersion();

        // 플레이어 정보
        playerInfo = new PlayerInfo();

        // 사운드 매니저
        sound = new Sound.SoundManager(
			"Prefabs/Game/Sound2D", "Prefabs/Game/Sound3D", "Prefabs/Game/SoundMusic", 8, 16, 4,
			"Sound", null, "Sound/sound_data.txt", true);

        // 문자열 매니저
        strings = new StringManager(new[]
        {
            "Datas/Korean/StringsKR",
            "Datas/English/StringsEN",
            "Datas/French/StringsFR",
            "Datas/German/StringsDE",
            "Datas/Japanese/StringsJP",
            "Datas/Spanish/StringsES",
            "Datas/Italian/StringsIT",
            "Datas/ChineseSimplified/StringsCN",
            "Datas/ChineseTraditional/StringsTW",
            "Datas/Russian/StringsRU"
        });

        // 대사 매니저
        subtitles = new SubtitleManager(new[]
        {
            "Datas/Korean/SubtitleKR",
            "Datas/English/SubtitleEN",
            "Datas/French/SubtitleFR",
            "Datas/German/SubtitleDE",
            "Datas/Japanese/SubtitleJP",
            "Datas/Spanish/SubtitleES",
            "Datas/Italian/SubtitleIT",
            "Datas/ChineseSimplified/SubtitleCN",
            "Datas/ChineseTraditional/SubtitleTW",
            "Datas/Russian/SubtitleRU"
        });

        // 아이템 매니저
        itemManager = new ItemManager(new[]
        {
            "Datas/Korean/ItemsKR",
            "Datas/English/ItemsEN",
            "Datas/French/ItemsFR",
            "Datas/German/ItemsDE",
            "Datas/Japanese/ItemsJP",
            "Datas/Spanish/ItemsES",
            "Datas/Italian/ItemsIT",
            "Datas/ChineseSimplified/ItemsCN",
            "Datas/ChineseTraditional/ItemsTW",
            "Datas/Russian/ItemsRU"
        });

        // 쪽지 매니저
        mailManager = new MailManager(new[]
        {
            "Datas/Korean/MailsKR",
            "Datas/English/MailsEN",
            "Datas/French/MailsFR",
            "Datas/German/MailsDE",
            "Datas/Japanese/MailsJP",
            "Datas/Spanish/MailsES",
            "Datas/Italian/MailsIT",
            "Datas/ChineseSimplified/MailsCN",
            "Datas/ChineseTraditional/MailsTW",
            "Datas/Russian/MailsRU"
        });

        // 쪽지 시간 파일
        mailTimeManager = new MailTimeManager("Datas/MailTimes");

        // 문서 매니저
        documentManager = new DocumentManager(new[]
        {
            "Datas/Korean/DocumentsKR",
            "Datas/English/DocumentsEN",
            "Datas/French/DocumentsFR",
            "Datas/German/DocumentsDE",
            "Datas/Japanese/DocumentsJP",
            "Datas/Spanish/DocumentsES",
            "Datas/Italian/DocumentsIT",
            "Datas/ChineseSimplified/DocumentsCN",
            "Datas/ChineseTraditional/DocumentsTW",
            "Datas/Russian/DocumentsRU"
        });

        // 튜토리얼 매니저
        tutorialManager = new TutorialManager(new[]
        {
            "Datas/Korean/TutorialKR",
            "Datas/English/TutorialEN",
            "Datas/French/TutorialFR",
            "Datas/German/TutorialDE",
            "Datas/Japanese/TutorialJP",
            "Datas/Spanish/TutorialES",
            "Datas/Italian/TutorialIT",
            "Datas/ChineseSimplified/TutorialCN",
            "Datas/ChineseTraditional/TutorialTW",
            "Datas/Russian/TutorialRU"
        });

        // 주어진 언어에 따라 텍스트 파일을 가져 옵니다.
        LoadDataFiles();
    }

    /// <summary>
    /// 현재 환경 언어에 따른 데이터 파일을 가져오는 메소드 입니다.
    /// </summary>
    public static void LoadDataFiles()
    {
        // config.language indexes every manager's file array. All arrays list the ten languages in
        // the same order (0 Korean, 1 English … 9 Russian), so a value outside 0–9 throws inside
        // the managers.
        Language lang = (Language)config.language;

        // This can run again after a language change. mailTimeManager is not reloaded because its
        // file does not depend on language.
        strings.LoadDataFile(lang);
        subtitles.LoadDataFile(lang);

        itemManager.LoadDataFile(lang);
        mailManager.LoadDataFile(lang);
        documentManager.LoadDataFile(lang);
        tutorialManager.LoadDataFile(lang);
    }

    /// <summary>
    /// 시스템 매니저를 생성 합니다.
    /// </summary>
    public static bool CreateSystemMamager()
    {
        if (system == null)
        {
            system = new SystemManager();
            system.Initialize(true);  // 대상 시스템의 다양한 정보를 캐싱하는 목적으로 하였습니다.
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 환경설정 Config를 생성 합니다.
    /// </summary>
    public static bool CreateConfig()
    {
        if (config == null)
        {
            config = new Config();
            // This path must match IsExistConfigFile and CreateDefaultConfigFile.
            config.Load(Application.persistentDataPath + "/config.dat");

            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 환경설정 셋팅 값을 반영합니다.
    /// </summary>
    public static void UpdatePlayerSettings()
    {
        if (system == null || config == null)
        {
            return;
        }

        // 원래 해상도 보다 높은 옵션일 경우 셋팅을 조정합니다.
        if (system.originHeight < 1080 && config.resolution > (int)Resolution.HD)
        {
            config.resolution = (int)Resolution.HD;
        }
        if (system.originHeight < 720 && config.resolution > (int)Resolution.SD)
        {
            config.resolution = (int)Resolution.SD;
        }
        // 시스템 사양이 최고사양이 아니면 저사양으로 플레이 하기
        if (system.specs != SystemManager.SystemSpec.FullSpec)
        {
            config.lowSpecMode = true;
        }

        // Low Spec 모드에서는 Resolution 설정을 무시하고, Frame Rate를 desktop도 제한합니다.
        if (config.lowSpecMode == true)
        {
            system.SetResolusionSD();
            system.SetFrameRate(30);
        }
        else
        {
            switch ((Resolution)config.resolution)
            {
            case Resolution.Native:
                system.SetResolusionNative();
                break;
            case Resolution.SD:
                system.SetResolusionSD();
                break;
            case Resolution.HD:
                system.SetResolusionHD();
                break;
            case Resolution.FHD:
                system.SetResolusionFHD();
                break;
            case Resolution.QHD:
                system.SetResolusionQHD();
                break;
            // An unknown resolution value falls back to FHD.
            default:
                system.SetResolusionFHD();
                break;
            }

            // Sets a 30 fps floor. frameRates 0 or 20 gives 30, and 60 stays 60.
            system.SetFrameRate(Mathf.Max(config.frameRates, 30));
        }

        // 그래픽스 텍스쳐 품질 설정
        QualitySettings.masterTextureLimit = config.lowSpecMode ? 2 : config.textureQuality;
        // 안티 앨리어싱 설정
        QualitySettings.antiAliasing = config.antiAliasing;
        // 비등방성 필터 설정
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering)config.anisotropicFiltering;
        // 블랜드 웨이트 설정
        QualitySettings.blendWeights = (BlendWeights)config.blendWeights;
    }

    /// <summary>
    /// 리소스 해제 합니다.
    /// </summary>
    /// <returns>성공하면 True 실패하면 False</returns>
    public static bool Destroy()
    {
        if (isInitialized == false)
        {
            return false;
        }

        // 메모리 해제
        sound.Destroy();
        // Only sound and playerInfo are released. The other managers, system and config stay set.
        sound = null;

        playerInfo = null;

        isInitialized = false;

        return true;        
    }

    /// <summary>
    /// 초기화 여부 조회
    /// </summary>
    public static bool IsInitialized() { return isInitialized; }

    /// <summary>
    /// 버전 텍스트를 불러 옵니다.
    /// </summary>
    private static void LoadVersion()
    {
        Object versionAsset = Resources.Load("version", typeof(TextAsset));
        if (versionAsset != null)
        {
            // If the version asset is missing, version keeps "N/A".
            version = versionAsset.ToString();
        }
    }

    /// <summary>
    /// 컨티그 파일이 존재 하는지 유무 확인
    /// </summary>
    public static bool IsExistConfigFile()
    {
        return File.Exists(Application.persistentDataPath + "/config.dat");
    }

    /// <summary>
    /// 컨티그 기본 정보 설정
    /// </summary>
    public static void CreateDefaultConfigFile(Language language)
    {
        // This local object shadows the static config, so the defaults go to disk without changing
        // Global.config.
        Config config = new Config();
        config.language = (int)language;
        // Voice is 0 only for language index 0 (Korean), and 1 for every other language.
        config.voice = (language == Language.Korean ? 0 : 1);
        config.Save(Application.persistentDataPath + "/config.dat");
    }
}
