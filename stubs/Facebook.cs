// Stand-in for the Facebook SDK and its service (Facebook.Unity), with no network: the dialogs grant and post,
// the Graph API answers what it received. Only the members that src/Scripts calls, and CancelLogin for tests.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	/// <summary>
	/// Only POST here; the SDK's HttpMethod also has GET and DELETE.
	/// </summary>
	public enum HttpMethod { POST }

	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { }

	/// <summary>
	/// The service's answer: RawResult is ResultDictionary as JSON.
	/// </summary>
	class Result : ILoginResult, IGraphResult, IShareResult
	{
		public bool Cancelled { get; set; }
		public string Error { get; set; }
		public string RawResult { get { return JsonSerializer.Serialize(ResultDictionary); } }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
	}

	public static class FB
	{
		static int lastId;
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }
		/// <summary>
		/// Set by a test only: the next login dialogs are cancelled.
		/// </summary>
		public static bool CancelLogin;

		/// <summary>
		/// Starts the SDK, with nobody logged in, and calls back.
		/// </summary>
		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			IsLoggedIn = false;
			onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("Facebook :: app activated");
		}

		/// <summary>
		/// The login dialog: grants the permissions asked for, or is cancelled.
		/// </summary>
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Result result = new Result { Cancelled = CancelLogin };
			if (!CancelLogin)
			{
				IsLoggedIn = true;
				result.ResultDictionary["granted_permissions"] = string.Join(",", permissions);
			}
			callback(result);
		}

		/// <summary>
		/// The Graph API: refuses when nobody is logged in, else answers a new id with each field and each file's size in bytes.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Result result = new Result();
			if (!IsLoggedIn)
			{
				result.Error = "OAuthException: an active access token is needed to " + method + " " + query;
			}
			else
			{
				result.ResultDictionary["id"] = (++lastId).ToString();
				foreach (KeyValuePair<string, string> field in formData.fields)
					result.ResultDictionary[field.Key] = field.Value;
				foreach (KeyValuePair<string, byte[]> file in formData.files)
					result.ResultDictionary[file.Key] = file.Value.Length + " bytes";
			}
			callback(result);
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Post(callback, "link", contentURL, "title", contentTitle, "description", contentDescription, "photo", photoURL);
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Post(callback, "to", toId, "link", link, "name", linkName, "caption", linkCaption, "description", linkDescription, "picture", picture, "source", mediaSource);
		}

		/// <summary>
		/// A share dialog that posts: "posted" is "true", with a post id and what was shared, given as name and value pairs.
		/// </summary>
		static void Post(FacebookDelegate<IShareResult> callback, params object[] shared)
		{
			Result result = new Result();
			result.ResultDictionary["posted"] = "true";
			result.ResultDictionary["postId"] = (++lastId).ToString();
			for (int i = 0; i < shared.Length; i += 2)
				result.ResultDictionary[(string)shared[i]] = "" + shared[i + 1];
			callback(result);
		}
	}
}
