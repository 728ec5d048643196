using System;

namespace PatchToolLibrary
{
    //패치 옵션
    static class DEFINE
    {
        public const int PROG_MAX_SIZE = 728;// 진행 바 최대 너비

        public const string MakePatchList = "MakePatchList";
        public const string VERSION_FILE = "Version.ini";
        public const string LAUNCHER_VERSION_FILE = "LauncherVersion.ini";
        public const string ServerIP = "ServerIP.ini";
        public const string PATCH_FILELIST = "PatchFileList.dsr";


        /// <summary>
        /// Registry value names for the install path and the version.
        /// </summary>
        public const string INSTAL_REGKEY = "Install Path";
        public const string VERSION_REGKEY = "Version";

        /// <summary>
        /// Section name, followed by the key names used with it; changing any string breaks reading
        /// of files written with the old names.
        /// </summary>
        public const string PATCH_MGR_SECTION = "PATCHMANAGER";
        public const string SourceDirCMD = "SourceDir";
        public const string TargetDirCMD = "TargetDir";
        public const string OutNewPatchDirCMD = "OutDir";
        public const string VersionCMD = "VERSION";
        public const string LAUNCERVERSION = "LauncherVersion";
        public const string FTPUrlCMD = "FTP_URL";
        public const string FTPUserIDCMD = "FTP_USERID";
        public const string FTPPasswordCMD = "FTP_PASSWORD";

        public const string CompanyName = "Pelrinix";
        public const string GameName = "Digimon SuperRumble";
        /// <summary>
        /// File names used to locate the launcher and client executables; they must match the
        /// shipped files exactly.
        /// </summary>
        public const string SuperRumbleLauncher = "SuperRumble Launcher.exe";
        public const string CLIENT_FILE = "Client.exe";

        /// <summary>
        /// 버전
        /// </summary>
        public const char VERSION_TOKEN = '?';

        /// <summary>
        /// 삭제될 파일 키값
        /// </summary>
        public const string DELETE_FILE = "DELETE_FILE";

        /// <summary>
        /// 노 변경된 파일 키값
        /// </summary>
        public const string CURRENT_FILE = "CURRENT_FILE";

        /// <summary>
        /// 패치 갯수
        /// </summary>
        public const string PATCH_COUNT = "PATCH_COUNT";

        /// <summary>
        /// 파일이름 버전 패치에 쓰일 토큰
        /// </summary>
        public const char PATCH_TOKEN = '^';

        public const string PATCHER_AUTH = "DSR_LUANCHER_NOT_LOGIN";

        /// <summary>
        /// Ends with a slash, so relative file names can be appended directly.
        /// </summary>
        public const string CDNURL = "http://patchcdn.example/FullClient/Live/";

        /// <summary>
        /// 런쳐 develpe ini
        /// </summary>
        public const string DEVELOPINI_KEY = "DEVELOP";

        /// <summary>
        /// 런쳐 develpe cdn 주소
        /// </summary>
        public const string DEVELOPINI_CDN = "CDNURL";

        /// <summary>
        /// 런쳐 로그 전송 주소
        /// </summary>
        public const string LOGURL = "https://launcher.example/launcher/log";

        /// <summary>
        /// 런쳐 develpe 로그 전송 주소
        /// </summary>
        public const string DEVELOPINI_LOGURL = "LOGURL";

        /// <summary>
        /// 런쳐 develpe local version
        /// </summary>
        public const string DEVELOPINI_LOCAL_LAUNCHER_VERSION = "LOCAL_LAUNCHER_VERSION";

        /// <summary>
        /// 클라이언트 develpe local version
        /// </summary>
        public const string DEVELOPINI_LOCAL_CLIENT_VERSION = "LOCAL_CLIENT_VERSION";

        /// <summary>
        /// 온라인 패치 다운로드 버전
        /// </summary>
        public const int DOWNLOAD_VERSION = 1;

        /// <summary>
        /// 패치 xml 파일
        /// </summary>
        public const int PATCH_CREATE = 0x00000004;

        /// <summary>
        /// 패치 파일 이미 존재하는 파일
        /// </summary>
        public const int PATCH_PROCESS = 0x00000008;

        /// <summary>
        /// 패치 파일 압축
        /// </summary>
        public const int PATCH_COMPRESS = 0x00000010;

        /// <summary>
        /// 패치 버전
        /// </summary>
        public const int CHECK_LAUNCHER = 0x00000020;


        /// <summary>
        /// 게임실행
        /// </summary>
        public const int RUN_CLINET = 0x00000040;


        /// <summary>
        /// 인스톨러 다운로드
        /// </summary>
        public const int DOWNLOAD_LAUNCHER = 0x00000080;


        /// <summary>
        /// 인스톨러 재 시작
        /// </summary>
        public const int RESTART_LAUNCHER = 0x00000100;

        /// <summary>
        /// 패치 리스트 파일 다운로드
        /// </summary>
        public const int DOWNLOAD_PATCHLIST = 0x00000200;

        /// <summary>
        /// 패치 상태 초기화
        /// </summary>
        public const int INIT_PATCH = 0x00000400;

        /// <summary>
        /// 패치 버전 파일 다운로드
        /// </summary>
        public const int DOWNLOAD_LAUNCHER_VERSION = 0x00000800;


        /// <summary>
        /// File name of the config file, kept apart from the version and server files above.
        /// </summary>
        public const string PM_CONFIG = "Config.ini";
        /// <summary>
        /// Buffer length for path strings.
        /// </summary>
        public const int MAX_PATH_BUFFER = 2048;

        /// <summary>
        /// Key name, not a path itself.
        /// </summary>
        public const string OLD_LAUNCHER_PATH = "old_luacherPath";

        // HTTP 통신 관련 설정
        public const int RetryInterval = 1000; // 다운로드 실패 시 재다운로드 대기 시간 (밀리초 단위)
        /// <summary>
        /// Together with RetryInterval, five retries at 1000 ms add at least five seconds of
        /// waiting before a download is given up.
        /// </summary>
        public const int RetryCount = 5; // 다운로드 실패 시 재시도 횟수
        public const int DownloadSpeedCount = 4; // 다운로드 속도 계산 큐 카운트
    }
}
