/*
 * Declares the patch library's shared types: a log callback, enums for patcher errors, modes and
 * patch-entry fields, and the signatures of the download progress and completion events.
 */
using System;

namespace PatchToolLibrary
{
	// 로그 출력 델리게이트
	public delegate void OutLog( string Error );

	public enum PATCHER_ERROR
	{
		PATCH_VERSION_REGKEY_NOT_FIND,
		LAUNCHER_VERSION_REGKEY_NOT_FIND,
		NEW_LAUNCHER_UPDATE,
	}

	public enum PATCHER_TYPE
	{
		PATCHER_LOGIN,
		PATCHER_ERROR,
		PATCHER_MAKE,
	}

	public enum PATCH_INDEX
	{
		Patch_FileName,
		Patch_MD5Hash,
		Patch_Version,
		Patch_ZipCount,
		Patch_DownloadSize,
		/// <summary>
		/// Patch_Max has the value 5, the count of the field slots above it.
		/// </summary>
		Patch_Max,
	}

	public delegate void URLDonwloadCompleteEvenHandler( object sender, bool IsCancelled, System.Exception exception, int Count );
	public delegate void URLDonwloadProgressEvenHandler( object sender, Int64 Recevice, Int64 Total, Int32 Count, Int32 TotalCount );
}
