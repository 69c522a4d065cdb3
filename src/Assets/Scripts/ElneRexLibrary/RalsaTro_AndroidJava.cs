/*
 * Bridges Unity C# code to Android Java APIs for logging, native alert dialogs and the system
 * share sheet. Each Show call packs its arguments into an array, pushes it onto a locked static
 * queue and posts a runnable through the activity's runOnUiThread. That runnable pops one job and
 * builds the dialog or share intent on the Android UI thread. Alert button presses come back
 * through AndroidJavaProxy listeners, which send a numeric code to the Unity object named
 * RalsaTro. The nullable call helpers turn Unity's null-pointer exception for a null Java return
 * into a C# null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ElneRex
{
	public class RalsaTro_AndroidJava
	{
		/// <summary>
		/// Created once when the type initializes and reused by every TimestampLog call.
		/// </summary>
		private static AndroidJavaClass gLogClass = new AndroidJavaClass("android.util.Log");

		/// <summary>
		/// AndroidJavaRunnable takes no arguments, so these queues carry each job's data to the UI
		/// thread; every Enqueue is paired with exactly one posted runnable that Dequeues it, so
		/// jobs are consumed in FIFO order.
		/// </summary>
		private static Queue<string[]> m_NativeAlertQueue = new Queue<string[]>();
		private static Queue<object[]> m_ShareSheetQueue = new Queue<object[]>();

		/// <summary>
		/// Unity dispatches calls on the Java interface to C# methods with matching names on the
		/// proxy subclass, so onClick and onCancel must keep their Java names and signatures even
		/// though they are private.
		/// </summary>
		private class NativeAlertCallback : AndroidJavaProxy {
			readonly string data;
			
			protected NativeAlertCallback(string javaInterface, int code) : base(javaInterface) {
				// The code is stored as a string because UnitySendMessage only passes a string
				// argument.
				data = string.Format("{0}", code);
			}
			
			protected void call() {
				var unity = RalsaTro_AndroidJava.GetUnityPlayerClass();
				// Delivers the stored code to the method onNativeAlertCallback on the GameObject
				// named RalsaTro through Unity's UnitySendMessage.
				unity.CallStatic("UnitySendMessage", "RalsaTro", "onNativeAlertCallback", data);
			}
		}
		
		private class NativeAlertClickCallback : NativeAlertCallback {
			public NativeAlertClickCallback(int code) : base("android.content.DialogInterface$OnClickListener", code) {}

			/// <summary>
			/// Ignores which button was pressed; the code baked in at construction identifies the
			/// button instead.
			/// </summary>
			private void onClick(AndroidJavaObject dialog, int which) {
				call();
			}
		}

		private class NativeAlertCancelCallback : NativeAlertCallback {
			public NativeAlertCancelCallback(int code) : base("android.content.DialogInterface$OnCancelListener", code) {}
			
			/// <summary>
			/// Reports the same code it was built with, so a cancel and the first button are
			/// indistinguishable to the receiver when both use 0.
			/// </summary>
			private void onCancel(AndroidJavaObject dialog) {
				call();
			}
		}
		#region Utility functions
		public static AndroidJavaClass GetUnityPlayerClass() {
			// Builds a new Java class reference on every call rather than caching one.
			return new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}

		public static AndroidJavaObject GetCurrentActivity() {
			return GetUnityPlayerClass().GetStatic<AndroidJavaObject>("currentActivity");
		}

		/// <summary>
		/// For a Java method that may return null: requesting an AndroidJavaObject for a null
		/// result raises an exception, which is caught and turned into a null return here.
		/// </summary>
		public static AndroidJavaObject CallNullableMethod(AndroidJavaObject obj, string methodName, params object[] args) {
			AndroidJavaObject ret = null;

			try {
				ret = obj.Call<AndroidJavaObject>(methodName, args);
			} catch(Exception e) {
				// Only the null-pointer case is absorbed; the bare throw rethrows every other
				// exception with its original stack trace.
				if(isAndroidJavaObjectNullPtrException(e) == false)
					throw;
			}

			return ret;
		}

		/// <summary>
		/// Same null handling as CallNullableMethod, but invokes a static Java method through
		/// CallStatic.
		/// </summary>
		public static AndroidJavaObject CallNullableStaticMethod(AndroidJavaObject obj, string methodName, params object[] args) {
			AndroidJavaObject ret = null;

			try {
				ret = obj.CallStatic<AndroidJavaObject>(methodName, args);
			} catch(Exception e) {
				if(isAndroidJavaObjectNullPtrException(e) == false)
					throw;
			}

			return ret;
		}
		#endregion

		public static void TimestampLog(string tag, string message) {
			// Calls android.util.Log.i(tag, message) and discards the int it returns.
			gLogClass.CallStatic<int>("i", tag, message);
		}
		
		public static void ShowNativeAlert(string title, string message, string cancelButton, string otherButton) {
			AndroidJavaObject activity = GetCurrentActivity();

			string[] data = new string[] {
				title,
				message,
				cancelButton,
				otherButton
			};
			
			// The queue is also read from the Android UI thread, so both the producer and the
			// consumer take the same SyncRoot lock.
			lock (((ICollection)m_NativeAlertQueue).SyncRoot)
			{
				m_NativeAlertQueue.Enqueue(data);
			}

			// One runnable is posted per enqueued job; showNativeAlertOnUiThread dequeues exactly
			// one item per run.
			activity.Call("runOnUiThread", new AndroidJavaRunnable(showNativeAlertOnUiThread));
		}

		public static void ShowShareSheet(string title, string subject, byte[] encodedImage, string url) {
			AndroidJavaObject activity = GetCurrentActivity();
			bool haveImage = false;
			
			// Put the image into the cache directory so that it can be shared with the user:
			AndroidJavaObject cacheDir = activity.Call<AndroidJavaObject>("getCacheDir");
			string cachePath = Path.Combine(cacheDir.Call<string>("getPath"), "images");
			// The file name is fixed, so each share overwrites the previous image in cache/images.
			string imagePath = Path.Combine(cachePath, "screenshot_image.png");
			
			// Any SystemException while writing leaves haveImage false; the share then goes ahead
			// with text only and no image path.
			if(encodedImage != null) {
				try {
					Directory.CreateDirectory(cachePath);
					File.WriteAllBytes(imagePath, encodedImage);
					haveImage = true;
				} catch(System.SystemException) {}
			}

			// Compose the text:
			string composedText = null;
			// Example: title "Hi" and url "x.io" give "Hi x.io"; only one of them gives just that
			// value; neither leaves composedText null.
			if(title != null) {
				if(url == null) {
					composedText = title;
				} else {
					composedText = title + " " + url;
				}
			} else if(url != null) {
				composedText = url;
			}
			
			// Queue this job for the UI Thread:
			object[] data = new object[] {
				composedText,
				subject,
				haveImage ? imagePath : null,
				new string[] { I2.Loc.ScriptLocalization.System.SYS_SHARE_OTHER, I2.Loc.ScriptLocalization.System.SYS_SHARE_IMAGE, I2.Loc.ScriptLocalization.System.SYS_SHARE_TEXT }
			};
			
			// The array order (text, subject, image path or null, chooser titles as Other, Image,
			// Text) is what showShareSheetOnUiThread unpacks by index, so both sides must change
			// together.
			lock (((ICollection)m_ShareSheetQueue).SyncRoot)
			{
				m_ShareSheetQueue.Enqueue(data);
			}
			
			activity.Call("runOnUiThread", new AndroidJavaRunnable(showShareSheetOnUiThread));
		}

		#region Private interface
		private static bool isAndroidJavaObjectNullPtrException(Exception e) {
			// Detects the null-return case by comparing the exception's exact message text; any
			// other wording is treated as a real error.
			return e.Message == "JNI: Init'd AndroidJavaObject with null ptr!";
		}

		private static void showNativeAlertOnUiThread() {
			string[] data;
			
			lock (((ICollection)m_NativeAlertQueue).SyncRoot)
			{
				// Runs on the UI thread and takes the oldest job queued by ShowNativeAlert.
				data = m_NativeAlertQueue.Dequeue();
			}
			
			string title = data[0];
			string message = data[1];
			string cancelButton = data[2];
			string otherButton = data[3];

			// The builder is given the current activity as its context and is used only to create
			// the dialog; title, message and buttons are set on the dialog itself.
			AndroidJavaObject dialogBuilder = new AndroidJavaObject("android.app.AlertDialog$Builder", GetCurrentActivity());

			AndroidJavaObject dialog = dialogBuilder.Call<AndroidJavaObject>("create");
			dialog.Call("setTitle", title);
			dialog.Call("setMessage", message);

			// With two buttons the cancel label sends code 0 and the other label sends 1; with one
			// button the cancel label sits in the positive slot and sends 0.
			if(otherButton != null) {
				dialog.Call("setButton", -2 /*AlertDialog.BUTTON_NEGATIVE*/, cancelButton, new NativeAlertClickCallback(0));
				dialog.Call("setButton", -1 /*AlertDialog.BUTTON_POSITIVE*/, otherButton, new NativeAlertClickCallback(1));
			} else {
				dialog.Call("setButton", -1 /*AlertDialog.BUTTON_POSITIVE*/, cancelButton, new NativeAlertClickCallback(0));
			}

			// Back-key and outside-touch dismissal are turned off, so the dialog normally closes
			// through a button; the cancel listener would still report 0.
			dialog.Call("setCancelable", false);
			dialog.Call("setOnCancelListener", new NativeAlertCancelCallback(0));

			dialog.Call("show");
		}
		
		private static void showShareSheetOnUiThread() {
			AndroidJavaObject activity = GetCurrentActivity();
			
			// Get job
			object[] data;
			lock (((ICollection)m_ShareSheetQueue).SyncRoot)
			{
				data = m_ShareSheetQueue.Dequeue();
			}
			
			string composedText = (string)data[0];
			string subject = (string)data[1];
			string imagePath = (string)data[2];
			string[] chooserTitles = (string[])data[3];
			
			// Determine which file-provider to use (if there is one):
			string fileProviderAuthority = null;
			// The manifest lookup only runs when an image was written; a null authority means the
			// image is left out of the intent.
			if(imagePath != null) {
				fileProviderAuthority = getFileProviderAuthority();
			}
			
			// Default chooser title:
			string chooserTitle = chooserTitles[0]; // Other
			
			// Prepare android intent:
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
			
			string ACTION = intentClass.GetStatic<string>("ACTION_SEND");
			intent.Call<AndroidJavaObject>("setAction", ACTION);
		
			if(fileProviderAuthority != null) {
				// On newer platforms we need to use a support.v4 FileProvider to share images:
				AndroidJavaObject imageFile = new AndroidJavaObject("java.io.File", imagePath);
				AndroidJavaClass fileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
				
				// The file is turned into a content URI under the found authority, so the
				// receiving app does not need direct access to the cache path.
				AndroidJavaObject uri = fileProvider.CallStatic<AndroidJavaObject>("getUriForFile", activity, fileProviderAuthority, imageFile);
				AndroidJavaObject resolver = activity.Call<AndroidJavaObject>("getContentResolver");
				// The MIME type is taken from the content resolver for that URI rather than
				// hard-coded.
				string type = resolver.Call<string>("getType", uri);
				
				string STREAM_URI = intentClass.GetStatic<string>("EXTRA_STREAM");
				int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
			
				intent.Call<AndroidJavaObject>("setType", type);
				intent.Call<AndroidJavaObject>("putExtra", STREAM_URI, uri);
				// Grants the chosen target temporary read access to the content URI.
				intent.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);
				
				chooserTitle = chooserTitles[1]; // Image
			}
			
			if(composedText != null) {
				string EXTRA_TEXT = intentClass.GetStatic<string>("EXTRA_TEXT");
				
				intent.Call<AndroidJavaObject>("putExtra", EXTRA_TEXT, composedText);
				// The title priority is Image, then Text, then Other: Text replaces only the
				// default Other title, so an image share keeps the Image title even when text is
				// added.
				if(chooserTitle == chooserTitles[0] /* no chooser title has been set from others*//* == Other */) {
					chooserTitle = chooserTitles[2]; /* Text */
				}
			}
			
			// Optional subject:
			if(subject != null) {
				string EXTRA_SUBJECT = intentClass.GetStatic<string>("EXTRA_SUBJECT");
				intent.Call<AndroidJavaObject>("putExtra", EXTRA_SUBJECT, subject);
			}
			
			// Wraps the intent in a system chooser with the localized title, then starts it from
			// the current activity.
			AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, chooserTitle);
			activity.Call("startActivity", chooser);
		}
		
		private static string getFileProviderAuthority() {
			string fileProviderAuthority = null;
			
			// Find the manifest declared fileProvider
			AndroidJavaObject activity = GetCurrentActivity();
			
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject packageName = activity.Call<AndroidJavaObject>("getPackageName");
			
			// Requests provider entries in the package info, without which the providers field is
			// not filled in.
			int GET_PROVIDERS = new AndroidJavaClass("android.content.pm.PackageManager").GetStatic<int>("GET_PROVIDERS");
			
			// Any AndroidJavaException during the lookup is swallowed and leaves the authority
			// null; otherwise the first provider whose class name matches supplies the authority.
			try {
				AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_PROVIDERS);
				
				foreach(AndroidJavaObject provider in packageInfo.Get<AndroidJavaObject[]>("providers")) {
					if(provider.Get<string>("name") == "android.support.v4.content.FileProvider") {
						fileProviderAuthority = provider.Get<string>("authority");
						break;
					}
				}
			} catch(AndroidJavaException) {}
			
			return fileProviderAuthority;
		}
		#endregion
	}
}
