/*
 * Whiteboard command codes with explicit values; they skip from 7 to 12, and UNKNOWN is 520.
 */
using System.IO.Compression;

namespace VellaLix.Module.WebSocket
{
    public enum WhiteboardCommandType
    {
        START_STOP = 0,
        DRAW_LINE = 1,
        CLEAR_ALL_LINES = 2,
        GET_EXISTING_LINES = 3,
        UNDO = 4,
        REDO = 5,
        GET_PAGES = 6,
        PAGE_LIST = 7,
        NOTIFY_RECVED = 12,
        UNKNOWN = 520,
    }
}
