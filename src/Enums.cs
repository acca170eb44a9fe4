/// <summary>
/// Lists the game's windows, mark types and groups, tween kinds, timers and screens; several are
/// parsed by name from config, sku strings and typed commands.
/// </summary>
public enum EGameWindow { wnd_invalid, wnd_settings, wnd_help, wnd_bonus_by_timer, wnd_big_win, wnd_mega_win, wnd_banner, wnd_bonus_game, wnd_mystery_bonus, wnd_skulls_bonus, wnd_add_found, wnd_shop, wnd_level_up, wnd_promo }
public enum EExtraMarkType { mark, empty, wild, scatter, bonus, jackpot }
public enum EExtraMarkGroup { none, bar, seven, color1, color2, color3 }
public enum ETweenType { elemet_win, window_show, window_hide }
public enum ETimer { bonus }
public enum EScreen { slot, match3 }
