using UnityEngine;
using iBoxDB;
using iBoxDB.LocalServer;
using System.Collections.Generic;
using Nix.Maths;

/// <summary>
/// Local statistics in iBoxDB: session results in QuizzResult and per-question counters in
/// QuizzUsedItems. Each public method opens the connection, does its work, then disposes the
/// server.
/// </summary>
public class DBStatsManager : MonoBehaviour
{
        
    static DBStatsManager instance = null;
    public static DBStatsManager Instance
    {
        get
        {
            // Stays null until a scene holding this component has run Awake, and the getter only
            // logs.
            if (instance == null)
            {
                Debug.LogError("VEUILLEZ LANCER UNE SCENE POUR ACCEDER A CE SINGLETON");
            }
            return instance;
        }
    }

	// iBoxDB Server Object
	public DB server = null;

	// iBoxDB DataBase Access
	public DB.AutoBox db = null;

        
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);

            Debug.Log("Destroy DBStatsManager instance !");

            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Each DB method calls this first because the previous call disposed the server. First use
    /// builds the database, and later uses reopen it.
    /// </summary>
    public void ensureDBConnection()
    {
        if (db == null)
        {
            createDB();
        }

        if (server.IsClosed())
        {
            db = server.Open();
        }
    }

    /// <summary>
    /// Clearing both references makes the next ensureDBConnection rebuild the configuration from
    /// scratch.
    /// </summary>
    public void closeDB()
    {
        if (db != null){
            db = null;
        }


        if (server != null)
        {
            server.Dispose();
        }
        server = null;
    }

    /// <summary>
    /// Disposes the server but keeps the references, so ensureDBConnection reopens without
    /// reconfiguring.
    /// </summary>
    public void closeDBConnection()
    {
        server.Dispose();
    }
        
	public void createDB()
	{
        closeDB();

		// Root is set before new DB so the files go under persistentDataPath. The table names and
		// keys configured next must match every query below.
		DB.Root (Application.persistentDataPath);

			// Begin to configure the database
		server = new DB(1);

		// Create table QuizzResult
		server.GetConfig().EnsureTable<DBQuizzResult>("QuizzResult", "QuizzResultID");

		// Create table QuizzUsedItem
		server.GetConfig().EnsureTable<DBQuizzUsedItem>("QuizzUsedItems", "QuizzID");

		// End the configuration
		server.MinConfig();

		// Open databse
		db = server.Open();
	}
        
    void Start()
    {

    }

    #region Methods

    #region Quizz Used Item themes

    /// <summary>
    /// Ajout d'un quizz dans les statistiques locales des quizz utilisés
    /// </summary>
    /// <param name="quizzID"></param>
    public void AddQuizzUsedItem(int quizzID)
    {
        // si on as déja ce quizz dans la base de données
        if (isQuizzUsedItemExists(quizzID))
        {
            // For an existing row only UsedCount rises, and the answer counters keep their stored
            // values.
            DBQuizzUsedItem localQuizzUsedItem = this.getQuizzUsedItemFromID<DBQuizzUsedItem>(quizzID);

            localQuizzUsedItem.UsedCount++;

            updateQuizzUsedItem(localQuizzUsedItem);
        }
        else
        {
            // A first use starts at UsedCount 1 with both answer counters at zero.
            DBQuizzUsedItem localQuizzUsedItem = new DBQuizzUsedItem(quizzID, 1);

            insertQuizzUsedItem(localQuizzUsedItem);
        }
    }
        /// <summary>
        /// Ajout d'un quizz dans les statistiques locales des quizz utilisés en ajoutant good ou bad selon la réponse
        /// </summary>
        /// <param name="quizzID"></param>
        public void AddQuizzUsedItemGoodOrBad(int quizzID, bool good)
        {
            // si on as déja ce quizz dans la base de données
            if (isQuizzUsedItemExists(quizzID))
            {
                DBQuizzUsedItem localQuizzUsedItem = this.getQuizzUsedItemFromID<DBQuizzUsedItem>(quizzID);

                // For an existing row UsedCount is left unchanged, and exactly one answer counter
                // rises by 1.
                if (good)
                {
                    localQuizzUsedItem.GoodAnswerCount++;
                }else{
                    localQuizzUsedItem.BadAnswerCount++;
                }

                updateQuizzUsedItem(localQuizzUsedItem);
            }
            else
            {
                // A first sighting through this path still records UsedCount 1 plus the answer, so
                // good gives 1/1/0.
                DBQuizzUsedItem localQuizzUsedItem = new DBQuizzUsedItem(quizzID, 1);
                if (good)
                {
                    localQuizzUsedItem.GoodAnswerCount++;
                }else{
                    localQuizzUsedItem.BadAnswerCount++;
                }
                insertQuizzUsedItem(localQuizzUsedItem);
            }
        }

    /// <summary>
    /// Savoir si l'objet quizzUsedItem existe en DB
    /// </summary>
    /// <param name="quizzID"></param>
    /// <returns></returns>
    public bool isQuizzUsedItemExists(int quizzID)
    {
        ensureDBConnection();

        var quizzUsedItem = db.Select<DBQuizzUsedItem>("from QuizzUsedItems where QuizzID==?", quizzID);

        closeDBConnection();

        // QuizzID is the table key, so a match count of 1 means the row exists.
        if (quizzUsedItem.Count == 1)
            return true;
        else
            return false;
    }

	/// <summary>
	/// Returns a QuizzUsedItem by given quizzID
	/// </summary>
	/// <returns>The quizz used item from I.</returns>
	/// <param name="quizzId">Quizz identifier.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public T getQuizzUsedItemFromID<T>(int quizzId) where T: class, new()
	{
        ensureDBConnection();

		var res = db.Select<T>("from QuizzUsedItems where QuizzID==?", quizzId);

        closeDBConnection();

		// Null when no row matches, and the Add methods call this only after isQuizzUsedItemExists
		// returned true.
		if (res.Count == 1)
			return res[0];
		else
			return null;
	}
        
    /// <summary>
    /// Update an existing QuizzUsedItem by given quizzID.
    /// </summary>
    /// <param name="quizzUsedItem">Quizz used item.</param>
    public bool updateQuizzUsedItem(DBQuizzUsedItem quizzUsedItem)
    {
        ensureDBConnection();

        // The row is located by its QuizzID key.
        bool res = db.Update<DBQuizzUsedItem>("QuizzUsedItems",quizzUsedItem);

        closeDBConnection();

        return res;
    }
        
    /// <summary>
    /// Insert a new QuizzUsedItem.
    /// </summary>
    /// <param name="quizzUsedItem">Quizz used item.</param>
    public bool insertQuizzUsedItem(DBQuizzUsedItem quizzUsedItem)
    {
        ensureDBConnection();

        bool res = db.Insert<DBQuizzUsedItem>("QuizzUsedItems", quizzUsedItem);

        closeDBConnection();

        return res;
    }

    /// <summary>
    /// Deletes the quizz used item by given QuizzID.
    /// </summary>
    /// <param name="quizzUsedItem">Quizz used item.</param>
    public void deleteQuizzUsedItem(DBQuizzUsedItem quizzUsedItem)
    {
        ensureDBConnection();

        // Only the QuizzID key is used, and other fields of the argument don't matter.
        db.Delete("QuizzUsedItems", quizzUsedItem.QuizzID);

        closeDBConnection();
    }
        
    /// <summary>
    /// Ignores its argument and deletes every QuizzUsedItems row, one key at a time, under a single
    /// connection.
    /// </summary>
    public void deleteALLQuizzUsedItem(DBQuizzUsedItem quizzUsedItem)
    {
        ensureDBConnection();
        var list = db.Select<DBQuizzUsedItem>("from QuizzUsedItems");
        for(int i = 0; i < list.Count; i++){
            db.Delete("QuizzUsedItems", list[i].QuizzID);
        }
        closeDBConnection();
    }



        #endregion

        #region Quizz Result

        /// <summary>
        /// Ajout d'un résultat quizz pour les statistiques local quizz
        ///
        /// retourne Vrai si l'ajout en base de données fonctionne, et Faux si cela ne fonctionne pas.
        /// </summary>
        /// <param name="categoryId">Category identifier.</param>
        /// <param name="quizzLevel">Quizz level.</param>
        /// <param name="totalQuizzCount">Total quizz count.</param>
        /// <param name="goodCount">Good count.</param>
        /// <param name="badCount">Bad count.</param>
        /// <param name="percentResult">Percent result.</param>
        public bool AddQuizzResult(int categoryId, int quizzLevel, int totalQuizzCount, int goodCount, int badCount, float percentResult)
        {
            ensureDBConnection();

            // Its ID is the long from NewId narrowed to int without a check, so only ids up to
            // int.MaxValue keep their value.
            DBQuizzResult localQuizzResult = new DBQuizzResult();
            // On récupère le premier id libre
            localQuizzResult.QuizzResultID = (int)db.NewId(1, 1, false);
            localQuizzResult.CategoryID = categoryId;
            localQuizzResult.QuizzLevel = quizzLevel;
            localQuizzResult.QuizzTotalCount = totalQuizzCount;
            localQuizzResult.QuizzGoodCount = goodCount;
            localQuizzResult.QuizzBadCount = badCount;
            localQuizzResult.QuizzResultPercent = percentResult;
            // The date is local time, not UTC.
            localQuizzResult.QuizzResultDate = System.DateTime.Now;

            bool res = db.Insert<DBQuizzResult>("QuizzResult", localQuizzResult);

            closeDBConnection();

            return res;
        }
        /// <summary>
        /// Retourne le nombre des statistiques/résultats de quizz
        /// </summary>
        public int QuizzResultCount(int quizzLevel)
        {
            ensureDBConnection();

            int res = 0;

            // A level of -1 counts every result, and any other level counts only that level.
            if (quizzLevel != -1)
            {
                // The count passes through a string into int, so a count above int.MaxValue would
                // throw OverflowException.
                res = int.Parse(db.SelectCount("from QuizzResult where QuizzLevel==?", quizzLevel).ToString());
            }
            else
            {
                res = int.Parse(db.SelectCount("from QuizzResult").ToString());
            }

            closeDBConnection();

            return res;

        }

        /// <summary>
        /// Get the Quizz Result list
        /// </summary>
        /// <returns>The quizz result stats.</returns>
        /// <param name="quizzLevel">Quizz level.</param>
        /// <param name="categoryId">Category identifier.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public List<T> getQuizzResultStats<T>(int quizzLevel, int categoryId) where T : class, new()
        {
            ensureDBConnection();

            List<T> res;


            // On veut récupérer toutes les résultats des questions
            // A level or category of -1 keeps every row, and any other value keeps only that one.
            if (quizzLevel != -1 && categoryId != -1)
            {
                res = db.Select<T>("from QuizzResult where QuizzLevel==? & CategoryID==?", quizzLevel, categoryId);
            }
            else if (quizzLevel != -1)
            {
                res = db.Select<T>("from QuizzResult where QuizzLevel==?", quizzLevel);
            }
            else if (categoryId != -1)
            {
                res = db.Select<T>("from QuizzResult where CategoryID==?", categoryId);
            }
            else
            {
                res = db.Select<T>("from QuizzResult");
            }
            closeDBConnection();
            return res;
        }

        /// <summary>
        /// Sums the rows selected by getQuizzResultStats into one summary with ID -1, so rows
        /// 10/7/3 and 5/2/3 give 15/9/6.
        /// </summary>
        public DBQuizzResult getQuizzResultStatsGlobal(int quizzLevel, int categoryID)
        {
            DBQuizzResult globalQuizzResult = new DBQuizzResult();

            List<DBQuizzResult> allQuizzUsedCategory = this.getQuizzResultStats<DBQuizzResult>(quizzLevel, categoryID);

            // On doit les additioner en veillant a respecter -1, -1, -1, -1, -1 dans le cat id et le quizz level
            int quizzTotalCount = 0;
            int quizzGoodCount = 0;
            int quizzBadCount = 0;

            // On passe sur la liste
            for (int i = 0; i < allQuizzUsedCategory.Count; i++)
            {
                // L'objet courrant
				var localResult = allQuizzUsedCategory[i];

                quizzTotalCount += localResult.QuizzTotalCount;
                quizzGoodCount += localResult.QuizzGoodCount;
                quizzBadCount += localResult.QuizzBadCount;
            }

            globalQuizzResult.QuizzResultID = -1;
            globalQuizzResult.CategoryID = categoryID;
            globalQuizzResult.QuizzLevel = quizzLevel;
            globalQuizzResult.QuizzTotalCount = quizzTotalCount;
            globalQuizzResult.QuizzGoodCount = quizzGoodCount;
            globalQuizzResult.QuizzBadCount = quizzBadCount;

            // Utils.getPercent is called only when the total is positive, and an empty selection
            // reports 0.
            if (quizzTotalCount > 0)
            {
                globalQuizzResult.QuizzResultPercent = Utils.getPercent(quizzTotalCount, quizzGoodCount, 0);
            }
            else
            {
				globalQuizzResult.QuizzResultPercent = 0; // div per O = 0
            }

            // The summary is dated when computed, not by any stored result.
            globalQuizzResult.QuizzResultDate = System.DateTime.Now;

            return globalQuizzResult;
        }


        #endregion

        #endregion
}
