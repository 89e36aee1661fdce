/* Stand-in for Windows' User32.dll, which isn't here. SendMessage hands the message to the
 * caller's window by writing it as one line on standard output: hWnd, msg, dwData, cbData and
 * the cbData bytes of lpData that the window would get. */
#include <stdio.h>

typedef struct
{
    int dwData;
    int cbData;
    char *lpData;
} COPYDATASTRUCT;

int SendMessage(int hWnd, int msg, int wParam, COPYDATASTRUCT *lParam)
{
    printf("hWnd=%d msg=%d dwData=%d cbData=%d lpData=%.*s\n",
           hWnd, msg, lParam->dwData, lParam->cbData, lParam->cbData, lParam->lpData);
    fflush(stdout);
    return 0;
}
