/*
 * Stand-in for the vendor library PPMLANG.DLL, the interface strings (called by src/PPMLang.cs).
 *
 * It reads the MLG file set by SetMLGFile, a UTF-8 text with one section a language, such as
 * [1033], and a line ID=text for each string, and answers the string of an ID in the active
 * language.
 */
#include <windows.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SERVICE_MAX     16
#define LINE_MAX_BYTES  1024

typedef struct
{
    BOOL bUsed;
    DWORD dwLangID;
    char szIniFile[MAX_PATH];
    WCHAR wszMLGFile[MAX_PATH];
} MLangService;

static MLangService g_Services[SERVICE_MAX];

static MLangService *FindService(DWORD dwTlsID)
{
    if (dwTlsID == 0 || dwTlsID > SERVICE_MAX || !g_Services[dwTlsID - 1].bUsed)
        return NULL;
    return &g_Services[dwTlsID - 1];
}

__declspec(dllexport) DWORD WINAPI InitializePPMlagTls(void)
{
    int i;
    for (i = 0; i < SERVICE_MAX; i++)
    {
        if (!g_Services[i].bUsed)
        {
            ZeroMemory(&g_Services[i], sizeof(MLangService));
            g_Services[i].bUsed = TRUE;
            g_Services[i].dwLangID = 1033;
            return i + 1;
        }
    }
    return 0;
}

__declspec(dllexport) void WINAPI UnInitializePPMlagTls(DWORD dwTlsID)
{
    MLangService *pService = FindService(dwTlsID);
    if (pService != NULL)
        pService->bUsed = FALSE;
}

/* Keeps the path and says whether the file is there. */
__declspec(dllexport) int WINAPI SetInitPPMlagIniFile(DWORD dwTlsID, const char *pszFileName)
{
    MLangService *pService = FindService(dwTlsID);
    if (pService == NULL || pszFileName == NULL)
        return FALSE;
    lstrcpynA(pService->szIniFile, pszFileName, MAX_PATH);
    return GetFileAttributesA(pService->szIniFile) != INVALID_FILE_ATTRIBUTES;
}

/* Keeps the path and says whether the file is there. */
__declspec(dllexport) int WINAPI SetMLGFile(DWORD dwTlsID, const WCHAR *pwszFileName)
{
    MLangService *pService = FindService(dwTlsID);
    if (pService == NULL || pwszFileName == NULL)
        return FALSE;
    lstrcpynW(pService->wszMLGFile, pwszFileName, MAX_PATH);
    return GetFileAttributesW(pService->wszMLGFile) != INVALID_FILE_ATTRIBUTES;
}

__declspec(dllexport) int WINAPI SetActiveLanguage(DWORD dwTlsID, DWORD dwLangID)
{
    MLangService *pService = FindService(dwTlsID);
    if (pService == NULL)
        return FALSE;
    pService->dwLangID = dwLangID;
    return TRUE;
}

/* Copies the text of nID in the active language, cut to nSize - 1; 0 where there is none. */
__declspec(dllexport) int WINAPI GetLanguageStringW(DWORD dwTlsID, int nID, WCHAR *pwszDest, int nSize)
{
    MLangService *pService = FindService(dwTlsID);
    char szLine[LINE_MAX_BYTES], szSection[32], szKey[32];
    BOOL bInSection = FALSE;
    int nLength = 0;
    FILE *pFile;

    if (pService == NULL || pwszDest == NULL || nSize <= 0)
        return 0;
    pFile = _wfopen(pService->wszMLGFile, L"rb");
    if (pFile == NULL)
        return 0;

    sprintf(szSection, "[%lu]", (unsigned long)pService->dwLangID);
    sprintf(szKey, "%d=", nID);
    while (fgets(szLine, sizeof(szLine), pFile) != NULL)
    {
        char *pszLine = szLine;
        /* Skips a UTF-8 BOM and the line end. */
        if (strncmp(pszLine, "\xEF\xBB\xBF", 3) == 0)
            pszLine += 3;
        pszLine[strcspn(pszLine, "\r\n")] = 0;

        if (pszLine[0] == '[')
            bInSection = strcmp(pszLine, szSection) == 0;
        else if (bInSection && strncmp(pszLine, szKey, strlen(szKey)) == 0)
        {
            WCHAR wszText[LINE_MAX_BYTES];
            int nText = MultiByteToWideChar(CP_UTF8, 0, pszLine + strlen(szKey), -1, wszText, LINE_MAX_BYTES);
            if (nText > 1)
            {
                nLength = min(nText - 1, nSize - 1);
                memcpy(pwszDest, wszText, nLength * sizeof(WCHAR));
                pwszDest[nLength] = 0;
            }
            break;
        }
    }
    fclose(pFile);
    return nLength;
}
