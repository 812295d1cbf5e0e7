/*
 * Stand-in for Windows' user32.dll: only PostMessageW, the one call the code makes
 * (FormCompressor). Built with gcc as libuser32.dll.so, the name Mono probes
 * for "user32.dll" beside the calling assembly. The call is handed to a handler that
 * PostMessageBridge.Register (User32.cs) sets; it posts the message to the Windows Forms
 * window through Mono's own message queue.
 */
#include <stdint.h>

typedef int32_t (*post_message_handler)(void *hwnd, uint32_t msg, void *wparam, void *lparam);

static post_message_handler handler;

void StandInSetPostMessageHandler(post_message_handler h)
{
	handler = h;
}

int32_t PostMessageW(void *hwnd, uint32_t msg, void *wparam, void *lparam)
{
	return handler ? handler(hwnd, msg, wparam, lparam) : 0;
}
