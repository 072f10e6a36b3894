/*
 * Stand-in for the vendor library PPSendWordMG.dll, which types text into the program that has
 * the focus (called by PPSendWord in src/MainKBLayout.xaml.cs).
 *
 * SWMG_Send types each UTF-16 unit with SendInput and KEYEVENTF_UNICODE, a key down and a key
 * up each; the keyboard window never takes the focus, so the keys reach the window that has it.
 */
#include <windows.h>
#include <stdlib.h>

#define RTN_SWMG_SUCCESS    0x00000001
#define RTN_SWMG_FAIL       0x0C000000
#define RTN_SWMG_PARAM      0x0BFFFFFF

#define SERVICE_MAX         16

static BOOL g_bServiceUsed[SERVICE_MAX];

static BOOL IsService(DWORD dwServiceID)
{
    return dwServiceID != 0 && dwServiceID <= SERVICE_MAX && g_bServiceUsed[dwServiceID - 1];
}

__declspec(dllexport) int WINAPI SWMG_Init(DWORD *pdwServiceID, const WCHAR *pwszAppID)
{
    int i;
    if (pdwServiceID == NULL)
        return RTN_SWMG_PARAM;
    for (i = 0; i < SERVICE_MAX; i++)
    {
        if (!g_bServiceUsed[i])
        {
            g_bServiceUsed[i] = TRUE;
            *pdwServiceID = i + 1;
            return RTN_SWMG_SUCCESS;
        }
    }
    return RTN_SWMG_FAIL;
}

__declspec(dllexport) int WINAPI SWMG_UnInit(DWORD dwServiceID)
{
    if (!IsService(dwServiceID))
        return RTN_SWMG_PARAM;
    g_bServiceUsed[dwServiceID - 1] = FALSE;
    return RTN_SWMG_SUCCESS;
}

__declspec(dllexport) int WINAPI SWMG_Send(DWORD dwServiceID, const WCHAR *pwszData, UINT uSize, BOOL bTail)
{
    INPUT *pInputs;
    UINT i, uSent;

    if (!IsService(dwServiceID) || pwszData == NULL || uSize == 0)
        return RTN_SWMG_PARAM;

    pInputs = (INPUT *)calloc(uSize * 2, sizeof(INPUT));
    if (pInputs == NULL)
        return RTN_SWMG_FAIL;
    for (i = 0; i < uSize; i++)
    {
        pInputs[i * 2].type = INPUT_KEYBOARD;
        pInputs[i * 2].ki.wScan = pwszData[i];
        pInputs[i * 2].ki.dwFlags = KEYEVENTF_UNICODE;
        pInputs[i * 2 + 1] = pInputs[i * 2];
        pInputs[i * 2 + 1].ki.dwFlags = KEYEVENTF_UNICODE | KEYEVENTF_KEYUP;
    }
    uSent = SendInput(uSize * 2, pInputs, sizeof(INPUT));
    free(pInputs);
    return uSent < uSize * 2 ? RTN_SWMG_FAIL : RTN_SWMG_SUCCESS;
}
