/*
 * Defines the shared enums for home-screen panels, button actions on the home and game screens, a
 * "projo" state and direction, and difficulty, all in one namespace.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;


namespace GlobalEnums
{
    /// <summary>
    /// Values are written out from 0 to 6, so an int stored for a panel keeps its meaning if
    /// members are reordered.
    /// </summary>
    public enum enumHomePanels
    {
        Home = 000,
        Categories = 001,
        Quit = 002,
        Levels = 003,
        Settings = 004,
        Stats = 005,
        Init = 006,
    }
    /// <summary>
    /// Members take implicit values from None = 0 up to FBconnectLevelSelector = 27, so inserting
    /// one mid-list renumbers every later member.
    /// </summary>
    public enum enumButtonHomeType
    {
        None,
        Play,
        MoreGames,
        HomeCategory,
        QuitYes,
        QuitNo,
        SelectLevel1,
        SelectLevel2,
        SelectLevel3,
        SelectLevelRandom,
        OtherGames,
        GameServices,
        Facebook,
        Share,
        Newsletters,
        Settings,
        Stats,
        PrivacyPolicy,
        SharePicture,
        FBconnect,
        GSconnect,
        Achievements,
        Leaderboard,
        ResetCloud,
        FBconnectStats,
        A4Ryes,
        A4Rno,
        FBconnectLevelSelector,
    }

    public enum enumButtonGameType
    {
        None = 000,
        Finished = 001,
        Resume = 002,
        OtherGames = 003,
        BackHome = 004,
        Pause = 005,
        Share = 006,
        Retry = 007,
        /// <summary>
        /// C# reads leading zeros as decimal, not octal, so 008 and 009 are plain 8 and 9.
        /// </summary>
        CloseFakeShare = 008,
        Music = 009,
        Sound = 010,
        A4Ryes = 011,
        A4Rno = 012,
    }

    public enum enumProjoState
    {
        OnTop = 000,
        HideAll = 001,
        HideImage = 002,
    }

    public enum enumProjoDirection
    {
        ToTop = 000,
        ToBottom = 001,
        ToUpQuestion = 002,
    }

    public enum enumDifficulty
    {
        Normal,
        Hard,
    }

} ///End of GlobalEnums
