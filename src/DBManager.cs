/*
 * Keeps one iBoxDB database for the game and wraps each query or write in its own open-and-dispose
 * cycle. On first access, createDB compares a version number bundled in Resources with the one
 * saved in PlayerPrefs. When they differ, or when db11.box is absent, it replaces db11.box under
 * persistentDataPath with the bundled copy, then declares the Quizz and Categories tables and
 * opens the AutoBox. Each data method calls ensureDBConnection, runs one query against db, then
 * calls closeDBConnection, which disposes server but leaves db set. The singleton is assigned in
 * Awake, so Instance is null until a scene has created the component.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using iBoxDB.LocalServer;

public class DBManager : MonoBehaviour
{
    /// <summary>
    /// Passed on to createDB by ensureDBConnection.
    /// </summary>
    public bool isInBuildMode = false;

    /// <summary>
    /// Disposed after every query by closeDBConnection, but set to null only by closeDB.
    /// </summary>
    public DB server;
    /// <summary>
    /// Non-null means createDB has already run, so ensureDBConnection skips the file checks and
    /// table setup.
    /// </summary>
    public DB.AutoBox db = null;

    // Singleton Instance
    private static DBManager instance = null;
    public static DBManager Instance
    {
        get 
        {
            // The error is only logged; callers still receive null and must be running after
            // Awake.
            if (instance == null)
            {
                Debug.LogError("VEUILLEZ LANCER UNE SCENE POUR ACCEDER A CE SINGLETON");
            }
            return instance;
        }
    }

    // Singleton fix
    void Awake()
    {
        // A later duplicate removes only its own component and keeps the first instance with its
        // open server.
        if (instance != null && instance != this)
        {
            Destroy(this);

            Debug.Log("Destroy DBManager instance !");
            return;
        }

        instance = this;
        // Keeps the component across scene loads so every scene shares the same server and db.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Clearing db makes the next ensureDBConnection rerun createDB, including the version check
    /// and table setup.
    /// </summary>
    public void closeDB()
    {
        if (db != null)
        {
            db = null;
        }

        if (server != null)
        {
            server.Dispose();
        }
        server = null;
    }

    public void createDB(bool buildMode)
    {
        // Nothing happens once db is set, so the file check and copy run at most once per opened
        // db.
        if (db == null)
        {
            bool isChange = false;
            int version = 0;

        	#region Db checking

        	// GetInt yields 0 when nothing was saved, so on a first launch a bundled version of 0
        	// counts as unchanged.
        	version = PlayerPrefs.GetInt("version");
        	Debug.Log("DBVersion : " + version);


        	TextAsset versionAsset = (TextAsset)Resources.Load("version", typeof(TextAsset));

        	if (versionAsset != null)
        	{
        		//test version
        		int serverVersion = int.Parse (versionAsset.text);
        		Debug.Log ("ver : " + serverVersion);
        		// Example: saved 3, bundled 4 gives version 4 and isChange true, so the old
        		// database file is deleted below.
        		if (serverVersion != version)
        		{
                    //quizz database have changed !! YEAH !!!
        			version = serverVersion;
                    isChange = true;

        			Debug.LogError("MAUVAISE VERSION");
        		}
        	}
        	else
        	{
        		// Without a bundled version the file is always replaced, and 0 is what gets saved
        		// afterwards.
        		version = 0;
                isChange = true;
    			Debug.LogError("NO DB VERSION !!!!");
        	}

        	//delete the old database to copy the new one
        	if (isChange && File.Exists(Application.persistentDataPath + "/db11.box"))
        	{
        		// Deleting the file here is what forces the copy step below to run.
        		Debug.Log("Delete db in persistente");
        		File.Delete(Application.persistentDataPath + "/db11.box");

        		if (File.Exists(Application.persistentDataPath + "/db11.box.swp"))
        		{ 
        			File.Delete(Application.persistentDataPath + "/db11.box.swp");
        		}
        	}
	    	//then
	    	if (!File.Exists(Application.persistentDataPath + "/db11.box"))
	    	{
	    		// Reached after a deletion above or when no database was ever copied; otherwise
	    		// the existing file and its data are kept.
	    		Debug.Log("Copy DB in persistente");

	    		TextAsset quizzDB = (TextAsset)Resources.Load("db11.box", typeof(TextAsset));
	    		if (quizzDB != null)
	    		{
	    			// copy the database in persistance memory for acces
	    			byte[] file = quizzDB.bytes;
					// The version is saved only after a successful copy, so a missing bundled
					// database leaves the old number and the check repeats next launch.
					File.WriteAllBytes(Application.persistentDataPath + "/db11.box", file);

	    			// set the new version of the quizz database
	    			PlayerPrefs.SetInt("version", version);

	    			Debug.LogWarning("Write new DB");
	    		}
	    		else
	    		{
	    			Debug.LogError("NO DB !!!!");
	    		}
	    	}


	        #endregion


            // Points iBoxDB at persistentDataPath, the folder where db11.box was prepared above.
            DB.Root(Application.persistentDataPath);

            server = new DB(11);

            // Quizz is keyed by QuizzID, with a non-unique index on CategoryID and QuizzLevel, the
            // pair filtered in getQuizzCategoryFromLimit.
            server.GetConfig().EnsureTable<DBQuizz>("Quizz", "QuizzID");
            server.GetConfig().EnsureIndex<DBQuizz>("Quizz", false, "CategoryID", "QuizzLevel");
            server.GetConfig().EnsureTable<DBCategory>("Categories", "CategoryID");


            // Tables and index are declared before Open, which uses this configuration.
            server.MinConfig();

            db = server.Open();
            Debug.Log("DB Config Done");
        }  
    }

    // Use this for initialization
    void Start()
    {
    }

    public void ensureDBConnection()
    {
        // The first call builds and opens the database; later calls find db set and only reopen
        // server after closeDBConnection disposed it.
        if (db == null)
        {
            createDB(isInBuildMode);
        }

        if (server.IsClosed())
        {
            db = server.Open();
        }
    }

    public void closeDBConnection()
    {
        // Keeps the server and db references, so the next ensureDBConnection reopens rather than
        // rebuilding.
        server.Dispose();
    }

    /// <summary>
    /// Accès DB quizz
    /// </summary>
    /// <returns>bool: True/False</returns>
    public bool insertDBQuizz(DBQuizz quizz)
    {
        // Each write opens and closes the database on its own, so no transaction spans several
        // calls.
        ensureDBConnection();
        bool retQuizz = db.Insert("Quizz", quizz);
        closeDBConnection();
        return retQuizz;
    }

    public bool updateDBQuizz(DBQuizz quizz)
    {
        ensureDBConnection();
        bool retQuizz = db.Update("Quizz", quizz);
        closeDBConnection();
        return retQuizz;
    }
    
    // on test si le quizz existe en base
    public bool isQuizzExists(int QuizzID)
    {
        ensureDBConnection();
        List<DBQuizz> quizzFromDB = db.Select<DBQuizz>("from Quizz where QuizzID==?", QuizzID);

        closeDBConnection();

        // QuizzID is the table key, so a match gives exactly one row.
        if (quizzFromDB.Count == 1)
        {
            return true;
        }

        return false;
    }

    //delete all quizz table
    public void deleteAllQuizz()
    {
        ensureDBConnection();
        // All rows are loaded first, then deleted one by one by key while the connection stays
        // open.
        List<DBQuizz> quizzesFromDB = db.Select<DBQuizz>("from Quizz");
        Debug.Log("delete "+quizzesFromDB.Count+" quizz");
        for(int i = 0; i < quizzesFromDB.Count; i++)
        {
            db.Delete("Quizz", quizzesFromDB[i].QuizzID);
        }
        closeDBConnection();
    }

    //delete all category table
    public void deleteAllQuizzCategories()
    {
        ensureDBConnection();
        List<DBCategory> catFromDB = db.Select<DBCategory>("from Categories");
        Debug.Log("delete "+catFromDB.Count+" categories");
        for(int i = 0; i < catFromDB.Count; i++)
        {
            db.Delete("Categories", catFromDB[i].CategoryID);
        }
        closeDBConnection();
    }
    
    // on récupére le quizz en base via son id
    public T getQuizzFromID<T>(int quizzId) where T : class, new()
    {
        ensureDBConnection();

        // T must match the Quizz columns; null comes back when no row has this id.
        List<T> quizzFromDB = db.Select<T>("from Quizz where QuizzID==?", quizzId);

        closeDBConnection();
        
        if (quizzFromDB.Count == 1)
        {
            return quizzFromDB[0];
        }
        else
        {
            return null;
        }
    }

    public T getQuizzFromLimit<T>(int start, int length) where T : class, new()
    {
        ensureDBConnection();
        
        // start and length go into the query text, and a row is returned only when exactly one
        // comes back. Example: start 5, length 1 gives the sixth quizz in QuizzID order, while
        // length 2 with two matches gives null.
        List<T> quizzFromDB = db.Select<T>("from Quizz order by QuizzID limit "+start+","+length+"");
        
        closeDBConnection();
        
        if (quizzFromDB.Count == 1)
        {
            return quizzFromDB[0];
        }
        else
        {
            return null;
        }
    }

    public T getQuizzCategoryFromLimit<T>(int start, int length, int categoryId, int level) where T : class, new()
    {
        ensureDBConnection();
        
        // Same paging as getQuizzFromLimit, restricted to one category and level.
        List<T> quizzFromDB = db.Select<T>("from Quizz where CategoryID==? & QuizzLevel==? order by QuizzID limit "+start+","+length+"", categoryId, level);
        
        closeDBConnection();
        
        if (quizzFromDB.Count == 1)
        {
            return quizzFromDB[0];
        }
        else
        {
            return null;
        }
    }

    // on récupére la liste complétequizz en base
    public List<T> getQuizzFullList<T>() where T : class, new()
    {
        ensureDBConnection();
        
        List<T> listFromDB = db.Select<T>("from Quizz");
        
        closeDBConnection();
        
        return listFromDB;
    }

    public int totalQuizzCount()
    {
        ensureDBConnection();

        // SelectCount's result is converted through its text; int.Parse throws if the count
        // exceeds the int range.
        int total = int.Parse(db.SelectCount("from Quizz").ToString());

        closeDBConnection();
        
        return total;
    }

    public int totalQuizzByLevelCount(int level)
    {
        ensureDBConnection();
        
        int total = int.Parse(db.SelectCount("from Quizz where QuizzLevel==?", level).ToString());
        
        closeDBConnection();
        
        return total;
    }

    public int totalQuizzCategoryCountFromQuizzDB(int categoryId)
    {
        ensureDBConnection();
        
        int total = int.Parse(db.SelectCount("from Quizz where CategoryID==?", categoryId).ToString());
        
        closeDBConnection();
        
        return total;
    }
    
    public bool isCategoryExists(int categoryId)
    {
        ensureDBConnection();
        
        // Only the number of matching rows is used here.
        List<DBQuizz> quizzFromDB = db.Select<DBQuizz>("from Categories where CategoryID==?", categoryId);
        
        closeDBConnection();
        
        if (quizzFromDB.Count == 1)
        {
            return true;
        }
        
        return false;
    }

    public void insertDBCategory(DBCategory cat)
    {
        ensureDBConnection();
        // The result of Insert is not passed back to the caller.
        db.Insert("Categories", cat);
        closeDBConnection();
    }

    public void updateDBCategory(DBCategory cat)
    {
        ensureDBConnection();
        db.Update("Categories", cat);
        closeDBConnection();
    }

    public int getCategoryCount(int categoryId, int level)
    {
        ensureDBConnection();
        
        List<DBCategory> quizzFromDB = db.Select<DBCategory>("from Categories where CategoryID==?", categoryId);
        
        closeDBConnection();
        
        if (quizzFromDB.Count == 1)
        {
            int retCount = 0;

            // Level -1, or any value other than 1 to 3, gives the total Count; for example, level
            // 2 reads Level2Count.
            switch (level) {
            case -1:
                retCount = quizzFromDB[0].Count;
                break;
            case 1:
                retCount = quizzFromDB[0].Level1Count;
                break;
            case 2:
                retCount = quizzFromDB[0].Level2Count;
                break;
            case 3:
                retCount = quizzFromDB[0].Level3Count;
                break;
            default:
                retCount = quizzFromDB[0].Count;
                break;
            }

            return retCount;
        }
        
        // -1 marks a missing category, distinct from a real count of 0.
        return -1;
    }

    public T getCategoryFromID<T>(int categoryId) where T : class, new()
    {
        ensureDBConnection();

        List<T> quizzFromDB = db.Select<T>("from Categories where CategoryID==?", categoryId);

        closeDBConnection();
        
        if (quizzFromDB.Count == 1)
        {
            return quizzFromDB[0];
        }
        
        return null;
    }
    

    public List<T> getCategoriesFullList<T>() where T : class, new()
    {
        ensureDBConnection();

        // Rows come back sorted by category name.
        List<T> listFromDB = db.Select<T>("from Categories order by Category");
        
        closeDBConnection();
        
        return listFromDB;
    }

    public int totalCategoriesCount()
    {
        ensureDBConnection();
        
        int total = int.Parse(db.SelectCount("from Categories").ToString());
        
        closeDBConnection();
        
        return total;
    }





    // pull a list of ints never repeating
    public List<int> buildRandomInts(int size, int max)
    {
        // Capping size at max lets the loop end, since only max distinct values exist.
        if (size > max)
        {
            size = max;
        }
        List<int> valuesTaken = new List<int>(); // create a new list
        
        while (valuesTaken.Count != size) // while its count is not max
        {
            // Range with int arguments excludes max, so values fall in 0 to max-1; for size 3 and
            // max 10, three distinct numbers from 0 to 9.
            int valueToAttempt = UnityEngine.Random.Range(0, max);
            
            // Repeated draws are dropped and drawn again, so the loop runs until size distinct
            // values are collected.
            if (!valuesTaken.Exists(m => m == valueToAttempt)) // if you can find an item which equals the attempted value in the list
            {
                valuesTaken.Add(valueToAttempt); // add it if not
            }
        }
        
        return valuesTaken;
    }

}
