/*
 * Codes app events, from start through captures, saving and uploading, to close.
 */
namespace Galleto.Utils;
public enum AppAction
{
    /// <summary>
    /// Numbering starts at 1, so default(AppAction), which is 0, matches no member.
    /// </summary>
    APP_STARTED = 1,
    APP_SCREEN_ALL_TAKEN = 2,
    APP_SCREEN_RANGE_TAKEN = 3,
    APP_SCREEN_WINDOW_TAKEN = 4,
    APP_SCREEN_SAVED = 5,
    APP_SCREEN_UPLOADED = 6,
    APP_CLOSED = 7
}
