/*
 * Base Unity component for a game session, nesting the data types a session records: news items,
 * per-turn statistics snapshots and a history that holds both. It also defines enums for game
 * state, game type, and how and why a game ended, plus fields for replay and difficulty.
 * ParseGameType turns a text name into a GameType by case-insensitive matching and falls back to
 * Invalid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IGame : MonoBehaviour {
    public class NewsItem
    {
        public ParameterisedString news;
        public Disease[] disease;
        public Country[] country;
        public int turn, priority;

        public NewsItem()
        {

        }

        /// <summary>
        /// Wraps the single disease and country in one-element arrays, so both constructors give
        /// the same array shape; no constructor sets turn, which stays 0.
        /// </summary>
        public NewsItem(ParameterisedString n, Disease d, Country c, int p)
        {
            news = n;
            disease = new Disease[] { d };
            country = new Country[] { c };
            priority = p;
        }

        public NewsItem(ParameterisedString n, Disease[] d, Country[] c, int p)
        {
            news = n;
            disease = d;
            country = c;
            priority = p;
        }
    }

    public class GameHistory
    {
        /// <summary>
        /// Maps an integer key to a list of snapshots; the private setters mean both collections
        /// are created only in the constructor.
        /// </summary>
        public Dictionary<int, List<GameStats>> GameStats { get; private set; }
        public List<NewsItem> NewsStories { get; private set; }

        public GameHistory()
        {
            GameStats = new Dictionary<int, List<GameStats>>();
            NewsStories = new List<NewsItem>();
        }

        /// <summary>
        /// Empties both collections in place and keeps the same dictionary and list objects, so
        /// references held elsewhere see the cleared contents.
        /// </summary>
        public void Clear()
        {
            GameStats.Clear();
            NewsStories.Clear();
        }
    }

    public class GameStats
    {
        public int turn, infectiousness, severity, lethality, totalDNAEarned, dnaPointsSpent;
        public ulong totalHealthy, totalInfected, totalDead, totalZombie;

        //Ape Data
        public ulong apeTotalHealthy, apeTotalInfected, apeTotalDead;

        //Cure Research
        public float cureProgress, cureRequirements;

        public GameStats()
        {

        }

        /// <summary>
        /// Copies a snapshot of the disease. The three global ratings are floored to int, e.g. 12.9
        /// becomes 12, and the population counts are cast to ulong.
        /// </summary>
        public GameStats(Disease disease)
        {
            turn = disease.turnNumber;
            totalDNAEarned = disease.dnaPointsGained;
            dnaPointsSpent = disease.evoPointsSpent;

            infectiousness = (int)Mathf.Floor(disease.globalInfectiousness);
            severity = (int)Mathf.Floor(disease.globalSeverity);
            lethality = (int)Mathf.Floor(disease.globalLethality);

            totalHealthy = (ulong)disease.totalHealthy;
            totalInfected = (ulong)disease.totalInfected;
            totalZombie = (ulong)disease.totalZombie;
            totalDead = (ulong)disease.totalDead;

            apeTotalHealthy = (ulong)disease.apeTotalHealthy;
            apeTotalInfected = (ulong)disease.apeTotalInfected;
            apeTotalDead = (ulong)disease.apeTotalDead;

            //Cure Research
            cureRequirements = disease.cureRequirements;
            cureProgress = disease.globalCureResearch;
        }
    }

    public enum EndGameReason
    {
        COMPLETE,
        OPPONENT_LEFT,
        LOST_CONNECTION,
        DESYNC
    }

    public enum EndGameResult
    {
        None,
        Infected,
        Dead,
        Cured,
        Disconnected,
        Resigned,
        Destroyed
    }

    public enum GameState
    {
        None,
        Initialise,
        Choosing,
        ChoosingCountry,
        InProgress,
        EndGame
    }

    public enum GameType
    {
        Classic,
        SpeedRun,
        Official,
        Custom,
        Tutorial,
        Invalid,
        VersusMP,
        CoopMP
    }

    public bool IsReplayActive;
    public ReplayData ReplayData;

    public int Difficulty;
    /// <summary>
    /// Compares upper-cased names, so "coopmp" and "CoopMP" both give CoopMP. str must not be null,
    /// because ToUpperInvariant is called on it. A name that matches no value logs a warning and
    /// returns Invalid.
    /// </summary>
    public static GameType ParseGameType(string str) {
		GameType[] types = (GameType[])Enum.GetValues(typeof(GameType));

		foreach( var type in types )
		{
			if( type.ToString().ToUpperInvariant() == str.ToUpperInvariant() )
				return type;
		}

		Debug.LogWarning( "Unable to parse game type '"+str+"' as IGame.GameType" );
		return GameType.Invalid;
	}
}
