/*
 * Sends HTTP POST requests to remote scripts one at a time from a first-in, first-out queue,
 * driven from Update by a singleton that survives scene loads. Tasks arrive through the static Do*
 * wrappers, which drop the request while no singleton exists. Each task becomes a WWWForm, built
 * either from a JSON payload or from a list of name/value fields. performingTask blocks the next
 * dequeue until the request coroutine ends. A failed request waits RetryWaitInterval seconds and
 * sets retry, so the next Update resends the same task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DatabaseAccess : MonoBehaviour {

    public delegate void QueuedTaskCallback();
    public class FormField
    {
        public string name;
        public string value;

        public FormField(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
    }

	private bool performingTask;
	private DatabaseAccess.DatabaseTask task;
	private Queue<DatabaseAccess.DatabaseTask> taskQueue = new Queue<DatabaseAccess.DatabaseTask>();
	private bool retry;
	private int retries;
	private const int MaxRetries = 3;
	private const float RetryWaitInterval = 3.0f;

	private static DatabaseAccess singleton;

	// Use this for initialization
	void Start () {
		// The singleton is only set here in Start, so Do* calls made before the first Start are
		// dropped.
		if (singleton == null) {
			singleton = this;
			DontDestroyOnLoad (this.gameObject);
		}
	}

	// Update is called once per frame
	void Update () {
		// A resend reuses the current task without dequeuing. performingTask is still true from
		// the failed attempt.
		if (retry) {
			retry = false;
			retries++;
			PerformTask ();
			return;
		}

		if (performingTask) {
			return;
		}

        if (taskQueue.Count == 0)
        {
            return;
        }
		// Only one task is in flight: the next one is dequeued only after performingTask has been
		// cleared.
		task = taskQueue.Dequeue();
		performingTask = true;
		PerformTask ();
	}

	void TaskCompleted(string result) {
        Debug.Log("DatabaseTask with script " + task.RemoteScriptURL + " completed with result: " + result);
        task = null;
		performingTask = false;
	}

	void LogFromWeb(string logmsg) {
		Debug.Log ("DB Access: " + logmsg);
	}

    void PerformTask()
    {
        switch (task.payloadType)
        {
            // AddDatabaseTask and DoAddDatabaseTask create tasks of this type by default. Such
            // tasks are logged and not sent, and clearing performingTask lets the queue move on.
            case DatabaseTask.PayloadType.JSON:
                Debug.Log("-----Error------- DB task has obsolete payload type");
                performingTask = false;
                break;
            case DatabaseTask.PayloadType.JSONFields:
                PerformTaskWithJSONFields();
                break;
            case DatabaseTask.PayloadType.FormFields:
                PerformTaskWithFields(task.formFields);
                break;
            default:
                break;
        }
    }

    // For database access with dynamic number of fields in WWWForm
	void PerformTaskWithJSONFields()
    {
		WWWForm dataForm = new WWWForm ();
        JSONData jsondata = new JSONData();
        // When datatype is "object", values is a map from field name to value. When it is
        // "serializearray", values is a list of objects with "name" and "value" keys. Any other
        // datatype still posts a form with no fields.
        jsondata.Restore(task.Payload);
        string type = jsondata["datatype"].GetString();

        if (type == "object")
        {
            Hashtable fields = jsondata["values"].GetObject() as Hashtable;
            foreach (string key in fields.Keys)
            {
                string value = fields[key].ToString();
                dataForm.AddField(key, value);
            }
        } else if (type == "serializearray")
        {
            ArrayList fieldsArray = jsondata["values"].GetObject() as ArrayList;
            foreach (Hashtable fieldData in fieldsArray)
            {
                string fieldName = fieldData["name"] as string;
                string fieldValue = fieldData["value"] as string;
                dataForm.AddField(fieldName, fieldValue);
            }

        } else
        {
            Debug.Log("task.Payload does not contain valid JSON: " + task.Payload);
        }
        
		UnityWebRequest w = UnityWebRequest.Post (task.RemoteScriptURL, dataForm);
		StartCoroutine (WaitForRemoteScript (w));
	}

	void PerformTaskWithFields (List<DatabaseAccess.FormField> fields)
	{
		WWWForm dataForm = new WWWForm ();
		foreach (DatabaseAccess.FormField ff in fields) {
            Debug.LogFormat("Adding field: {0}, value: {1}", ff.name, ff.value);
            // A field whose name or value is null is logged but left out of the form.
            if (ff.name != null && ff.value != null)
            {
                dataForm.AddField(ff.name, ff.value);
            }
		}
		UnityWebRequest w = UnityWebRequest.Post (task.RemoteScriptURL, dataForm);
		StartCoroutine(WaitForRemoteScript (w));
	}

	IEnumerator WaitForRemoteScript (UnityWebRequest www) {
		yield return www.SendWebRequest ();

		if (www.error == null) {
			Debug.Log ("Ran remote script: " + task.RemoteScriptURL + " with result: " + www.downloadHandler.text);
			www.Dispose ();
			retries = 0;
		} else {
			Debug.Log ("Ran remote script: " + task.RemoteScriptURL + " with error: " + www.error);
			www.Dispose ();
			// retries counts resends. The first failure leaves retries at 0, and Update raises it
			// to 1 on the resend. When the third resend fails, retries is 3 and the task is
			// abandoned, so a task gets at most four attempts.
			if (retries < MaxRetries) {
				yield return new WaitForSeconds (RetryWaitInterval);
				retry = true;
				// Leaves the coroutine without clearing performingTask, which keeps Update from
				// dequeuing another task during the wait.
				yield break;
			} else {
				Debug.Log ("Reached maximum number of retries without success");
				retries = 0;
			}
		}

		performingTask = false;
	}
    
	public void AddDatabaseTask(string remoteScript, string payload, QueuedTaskCallback callback = null)
    {
        Debug.Log("Adding DB task, script: " + remoteScript + "; payload: " + payload);
        LogTaskQueueState();
        taskQueue.Enqueue(new DatabaseAccess.DatabaseTask(remoteScript, payload));
        if (callback != null)
        {
            // The callback runs right after the task is queued, before any request is sent.
            callback();
        }
	}

    public void AddDatabaseTaskWithJSONFields(string remoteScript, string payload, QueuedTaskCallback callback = null)
    {
        Debug.Log("Adding DB task (JSON), script: " + remoteScript + "; payload: " + payload);
        LogTaskQueueState();
        taskQueue.Enqueue(new DatabaseAccess.DatabaseTask(remoteScript, payload, DatabaseTask.PayloadType.JSONFields));
        if (callback != null)
        {
            callback();
        }
    }

	public void AddDatabaseTaskWithFields(string remoteScript, List<DatabaseAccess.FormField> fields)
	{
		Debug.Log("Adding DB task (fields), script: " + remoteScript);
        LogTaskQueueState();
		taskQueue.Enqueue(new DatabaseAccess.DatabaseTask(remoteScript, fields));
	}

    void LogTaskQueueState()
    {
        Debug.Log("Performing task = " + performingTask);
        Debug.Log("# of tasks waiting = " + taskQueue.Count);
    }

    public static void DoAddDatabaseTask(string remoteScript, string payload)
    {
        if (singleton != null)
        {
            singleton.AddDatabaseTask(remoteScript, payload);
        }
    }

    public static void DoAddDatabaseTaskWithJSONFields(string remoteScript, string payload)
    {
        if (singleton != null)
        {
            singleton.AddDatabaseTaskWithJSONFields(remoteScript, payload);
        }
    }

    public static void DoAddDatabaseTaskWithFields(string remoteScript, List<DatabaseAccess.FormField> fields)
    {
        if (singleton != null)
        {
            singleton.AddDatabaseTaskWithFields(remoteScript, fields);
        }
    }

    public static void DoUpdateGameState(string json)
    {
        if (singleton != null)
        {
            // Builds a save request with three fields: the action, the userID read from GameState
            // when the request is queued, and the JSON state.
            List<DatabaseAccess.FormField> fields = new List<DatabaseAccess.FormField>();
            fields.Add(new FormField("action", "save-db-state"));
            fields.Add(new FormField("userid", GameState.TheState().userID));
            fields.Add(new FormField("jsondata", json));
            singleton.AddDatabaseTaskWithFields("https://db.example/spiritlake_db/gamelogDB_v2.php", fields);
        }
    }

    public static void DoLogFromWeb(string logmsg) {
		if (singleton != null) {
			singleton.LogFromWeb (logmsg);
		}
	}

	// A database task that holds the remote script to post to and the data to send
	private class DatabaseTask
	{
        public enum PayloadType
        {
            JSON,
            JSONFields,
            FormFields
        }
        public PayloadType payloadType;
        public List<FormField> formFields;

		public string RemoteScriptURL { get; set; }
		public string Payload { get; set; }

        /// <summary>
        /// Without an explicit type the task is JSON, which PerformTask does not send.
        /// </summary>
        public DatabaseTask(string url, string payload, PayloadType payloadType = PayloadType.JSON)
        {
            this.RemoteScriptURL = url;
            this.Payload = payload;
            this.payloadType = payloadType;
        }

		public DatabaseTask(string url, List<DatabaseAccess.FormField> formfields)
        {
            this.RemoteScriptURL = url;
			this.formFields = formfields;
			this.payloadType = PayloadType.FormFields;
        }
	}
}
