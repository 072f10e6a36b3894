/*
 * Stand-in for the vendor library PathManager.dll, which gives the program's paths (called by
 * src/ValvaTraPath.cs).
 *
 * GetFullPath answers, for KEYBOARD_INI (602), the path of KeyBoard.ini in the folder that holds
 * this DLL, and an empty string for any other type.
 */
#include <windows.h>

#define KEYBOARD_INI    602

__declspec(dllexport) void WINAPI GetFullPath(int nPathType, WCHAR *pwszPath)
{
    HMODULE hModule = NULL;
    WCHAR *pwszName;

    pwszPath[0] = 0;
    if (nPathType != KEYBOARD_INI)
        return;
    if (!GetModuleHandleExW(GET_MODULE_HANDLE_EX_FLAG_FROM_ADDRESS | GET_MODULE_HANDLE_EX_FLAG_UNCHANGED_REFCOUNT,
                            (LPCWSTR)GetFullPath, &hModule))
        return;
    /* Leaves room for the file name after the folder. */
    if (GetModuleFileNameW(hModule, pwszPath, MAX_PATH - 16) >= MAX_PATH - 16)
    {
        pwszPath[0] = 0;
        return;
    }
    pwszName = wcsrchr(pwszPath, L'\\');
    lstrcpyW(pwszName != NULL ? pwszName + 1 : pwszPath, L"KeyBoard.ini");
}
