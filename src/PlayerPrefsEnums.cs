/// <summary>
/// Declares enums for four preference keys and three stored value types.
/// </summary>
public enum pKey { MusicVolume, FXVolume, Highscore, Coins }
public enum pType { Float, Int, String }
