/*
 * Stand-in for the vendor library KBQueryData.dll, the candidate look-up of the PinYin,
 * HanPin and YuePin keyboards (called by src/PPKBQuery.cs).
 *
 * Each service keeps its pattern and the keys typed so far, and answers from a small table of
 * romanizations per pattern: the candidates are the characters of every entry whose key starts
 * with what is typed, and the enable string holds each character that may come next.
 */
#include <windows.h>
#include <wchar.h>

#define RTN_FAIL            0
#define RTN_SUCCESS         11
#define RTN_NO_DATA_BACK    35

#define INPUT_MAX_PARA      8
#define RESULT_MAX_NUM      3096
#define NO_GRAY_MAX_NUM     256
#define TYPED_MAX           32
#define SERVICE_MAX         16

#define HAN_PIN             1
#define YUE_PIN             2
#define YIN_PIN             3

typedef struct
{
    int nKBLen;
    WCHAR szKBWord[INPUT_MAX_PARA];
} KBInputStruct;

typedef struct
{
    int nKBStringLength;
    int nKBEnableLength;
    WCHAR wszKBStringArr[RESULT_MAX_NUM];
    WCHAR wszKBEnableArr[NO_GRAY_MAX_NUM];
} KBOutputStruct;

typedef struct
{
    const WCHAR *pszKey;
    const WCHAR *pszWords;
} KBEntry;

typedef struct
{
    BOOL bUsed;
    int nPattern;
    int nTyped;
    WCHAR szTyped[TYPED_MAX + 1];
} KBService;

/* Mandarin pinyin, in capitals as the Chinese keyboard shows them. */
static const KBEntry g_YinPin[] =
{
    { L"NI", L"你尼泥" },
    { L"HAO", L"好号豪" },
    { L"ZHONG", L"中种重众" },
    { L"SHI", L"是时十事市使世室试式师实" },
    { L"SHANG", L"上商伤" },
    { L"WO", L"我握" },
    { L"MA", L"妈马吗" },
    { L"REN", L"人认任" },
    { NULL, NULL }
};

/* Korean romanization, in capitals as the HanPin keyboard shows them. */
static const KBEntry g_HanPin[] =
{
    { L"HA", L"하" },
    { L"HAN", L"한" },
    { L"HANG", L"항" },
    { L"HAK", L"학" },
    { L"HAL", L"할" },
    { L"HAM", L"함" },
    { L"HAE", L"해" },
    { L"HO", L"호" },
    { L"HOE", L"회" },
    { L"HU", L"후" },
    { L"HWA", L"화" },
    { L"HYEON", L"현" },
    { L"GUK", L"국" },
    { L"SA", L"사" },
    { L"RANG", L"랑" },
    { NULL, NULL }
};

/* Cantonese jyutping, in lower case as the YuePin keyboard shows it. */
static const KBEntry g_YuePin[] =
{
    { L"nei", L"你呢尼" },
    { L"hou", L"好號豪浩" },
    { L"ngo", L"我餓鵝" },
    { L"sik", L"食識色式息析釋惜昔飾適" },
    { L"gwong", L"廣光" },
    { L"dung", L"東冬動懂" },
    { L"jan", L"人仁因印" },
    { NULL, NULL }
};

static KBService g_Services[SERVICE_MAX];

static KBService *FindService(DWORD dwServiceID)
{
    if (dwServiceID == 0 || dwServiceID > SERVICE_MAX || !g_Services[dwServiceID - 1].bUsed)
        return NULL;
    return &g_Services[dwServiceID - 1];
}

static const KBEntry *PatternTable(int nPattern)
{
    switch (nPattern)
    {
    case YIN_PIN: return g_YinPin;
    case HAN_PIN: return g_HanPin;
    case YUE_PIN: return g_YuePin;
    default: return NULL;
    }
}

/* Fills the output from the keys typed so far; nothing typed gives no candidates. */
static void Answer(const KBService *pService, KBOutputStruct *pOut)
{
    const KBEntry *pEntry = PatternTable(pService->nPattern);
    int nWords = 0, nEnable = 0;

    for (; pEntry != NULL && pEntry->pszKey != NULL; pEntry++)
    {
        if (wcsncmp(pEntry->pszKey, pService->szTyped, pService->nTyped) != 0)
            continue;

        if (pService->nTyped > 0)
        {
            const WCHAR *pWord;
            for (pWord = pEntry->pszWords; *pWord != 0 && nWords < RESULT_MAX_NUM - 1; pWord++)
                pOut->wszKBStringArr[nWords++] = *pWord;
        }

        WCHAR chNext = pEntry->pszKey[pService->nTyped];
        if (chNext != 0 && nEnable < NO_GRAY_MAX_NUM - 1
            && wmemchr(pOut->wszKBEnableArr, chNext, nEnable) == NULL)
            pOut->wszKBEnableArr[nEnable++] = chNext;
    }

    pOut->wszKBStringArr[nWords] = 0;
    pOut->wszKBEnableArr[nEnable] = 0;
    pOut->nKBStringLength = nWords;
    pOut->nKBEnableLength = nEnable;
}

__declspec(dllexport) int WINAPI KB_Create(DWORD *pdwServiceID, int iPattern)
{
    int i;
    for (i = 0; i < SERVICE_MAX; i++)
    {
        if (!g_Services[i].bUsed)
        {
            ZeroMemory(&g_Services[i], sizeof(KBService));
            g_Services[i].bUsed = TRUE;
            g_Services[i].nPattern = iPattern;
            *pdwServiceID = i + 1;
            return RTN_SUCCESS;
        }
    }
    return RTN_FAIL;
}

__declspec(dllexport) int WINAPI KB_Reset(DWORD dwServiceID, KBOutputStruct *pOut)
{
    KBService *pService = FindService(dwServiceID);
    if (pService == NULL)
        return RTN_FAIL;
    pService->nTyped = 0;
    pService->szTyped[0] = 0;
    Answer(pService, pOut);
    return RTN_SUCCESS;
}

__declspec(dllexport) int WINAPI KB_Input(DWORD dwServiceID, KBInputStruct KBIn, KBOutputStruct *pOut)
{
    int i;
    KBService *pService = FindService(dwServiceID);
    if (pService == NULL)
        return RTN_FAIL;
    for (i = 0; i < KBIn.nKBLen && i < INPUT_MAX_PARA && KBIn.szKBWord[i] != 0
                && pService->nTyped < TYPED_MAX; i++)
        pService->szTyped[pService->nTyped++] = KBIn.szKBWord[i];
    pService->szTyped[pService->nTyped] = 0;
    Answer(pService, pOut);
    return RTN_SUCCESS;
}

__declspec(dllexport) int WINAPI KB_Back(DWORD dwServiceID, KBOutputStruct *pOut)
{
    KBService *pService = FindService(dwServiceID);
    if (pService == NULL)
        return RTN_FAIL;
    if (pService->nTyped == 0)
        return RTN_NO_DATA_BACK;
    pService->szTyped[--pService->nTyped] = 0;
    Answer(pService, pOut);
    return RTN_SUCCESS;
}

__declspec(dllexport) int WINAPI KB_Destrory(DWORD *pdwServiceID)
{
    KBService *pService = FindService(*pdwServiceID);
    if (pService == NULL)
        return RTN_FAIL;
    pService->bUsed = FALSE;
    *pdwServiceID = 0;
    return RTN_SUCCESS;
}
