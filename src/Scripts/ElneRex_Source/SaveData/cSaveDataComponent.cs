/*
 * Saves a subclass's cSaveData with BinaryFormatter to a file under
 * Application.persistentDataPath, optionally through an encryption stream keyed by the
 * Base64-decoded game ID. Subclasses implement ObjectToSaveData to take a loaded object and may
 * override the hooks around save, load and delete. On load, a binder limits deserialized types to
 * those reachable from the current SaveData's type, so SaveData must be set before LoadFile is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

namespace ElneRex.SaveData {
	public abstract class cSaveDataComponent : MonoBehaviour {

		public string m_SaveKey = string.Empty;
		public bool m_UseEncryption;
		// Data synchronisation
		public enum eDataSyncType {
			NO_SYNC,
			SERIALIZE_WHOLE_CLASS,
			MANUALLY_SELECT_DATA
		}

		public enum eDataSyncReceivedAction {
			IGNORE,
			REPLACE_DATA_IMMEDIATLY,
			REPLACE_DATA_WHEN_REQUESTED
		}

		// SaveData
		protected cSaveData m_SaveData;
		public string SaveKey {
			get {return m_SaveKey;}
		}

		public cSaveData SaveData {
			get { return m_SaveData; }
			set { m_SaveData = value; }
		}

		// Downloaded Save Data
		protected cSaveData m_DownloadedSaveData;
		public cSaveData DownloadedSaveData {
			get { return m_DownloadedSaveData; }
			set { m_DownloadedSaveData = value; }
		}

		protected bool m_HasDownloadedSaveData;

		/// <summary>
		/// The object survives scene loads only if Main.SaveDataManager already exists when this
		/// Awake runs.
		/// </summary>
		private void Awake() {
			if (Main.SaveDataManager != null) {
				DontDestroyOnLoad(this.gameObject);
			}
		}

		// This is so the classes can be serialized easily
		[Serializable]
		public class cSaveData {
			// Copy
			public static T DeepClone<T>(T obj)
			{
				// Makes a copy by round-tripping through memory. The object and every type it
				// reaches must be [Serializable] or BinaryFormatter throws.
				using (var ms = new MemoryStream())
				{
					var formatter = new BinaryFormatter();
					formatter.Serialize(ms, obj);
					ms.Position = 0;
					
					return (T) formatter.Deserialize(ms);
				}
			}
		}

		public abstract void ObjectToSaveData(object obj);

		#region virtual functions
		// Overridable functions - these can be used for any maintenance or cleanup required before save / load / deletion
		protected virtual void BeforeSave() {}
		protected virtual void AfterSave() {}
		protected virtual void BeforeLoad() {}
		protected virtual void AfterLoad() {}
		protected virtual void BeforeDelete() {}
		protected virtual void AfterDelete() {}
		#endregion
		
		#region File handling
		/// <summary>
		/// File.Create overwrites any existing file. On the encrypted path the CryptoStream is
		/// disposed before the file closes so its final block is written. If serialization throws,
		/// AfterSave does not run.
		/// </summary>
		public void SaveFile(string fileName) {
			BeforeSave();
			if (m_UseEncryption) {
				using (FileStream fileStream = File.Create(Application.persistentDataPath + "/" + fileName)) {
					byte[] key = Convert.FromBase64String(RalsaTro.GetUniqueGameID());
					using (CryptoStream csEncryption = StreamEncryption.CreateEncryptionStream(key, fileStream)) {
						var formatter = new BinaryFormatter();
						formatter.Serialize(csEncryption, SaveData);
					}
					fileStream.Close();
				}
			} else {
				BinaryFormatter formatter = new BinaryFormatter();
				using (FileStream fileStream = File.Create(Application.persistentDataPath + "/" + fileName)) {
					formatter.Serialize(fileStream, SaveData);
				}
			}
			AfterSave();
		}
		
		/// <summary>
		/// Every exception is swallowed, such as a missing file, a wrong key or a rejected type. In
		/// that case ObjectToSaveData is not called but AfterLoad still runs, so AfterLoad cannot
		/// assume data was loaded. A null SaveData also fails inside the try.
		/// </summary>
		public void LoadFile(string fileName) {
			BeforeLoad();
			try {
				if (m_UseEncryption) {
					using (FileStream fileStream = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open)) {
						byte[] key = Convert.FromBase64String(RalsaTro.GetUniqueGameID());
						using (CryptoStream csDecryption = StreamEncryption.CreateDecryptionStream(key, fileStream)) {
							var formatter = new BinaryFormatter();
							formatter.Binder = new cSaveDataBinder(SaveData.GetType());
							object obj = formatter.Deserialize(csDecryption);
							ObjectToSaveData(obj);
							fileStream.Close();
						}
					}
				} else {
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Binder = new cSaveDataBinder(SaveData.GetType());
					using (FileStream fileStream = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open)) {
						object obj = formatter.Deserialize(fileStream);
						ObjectToSaveData(obj);
					}
				}
			} catch {}
			AfterLoad();
		}
		
		public void DeleteFile(string fileName) {
			BeforeDelete();
			// File.Delete does not throw when the file itself is absent.
			File.Delete(Application.persistentDataPath + "/" + fileName);
			AfterDelete();
		}
		#endregion

		#region serialisation
		// Admits only the types the save data is made of (and the system types they hold), so a save file can build no other object
		private class cSaveDataBinder : SerializationBinder {
			private HashSet<Type> m_Types = new HashSet<Type>();

			public cSaveDataBinder(Type saveDataType) {
				AddType(saveDataType);
			}

			/// <summary>
			/// Arrays add their element type. Then every instance field of the type and its base
			/// classes, private ones included, is added unless marked [NonSerialized]. A false
			/// return from HashSet.Add stops the recursion on types already seen, so cyclic
			/// references end.
			/// </summary>
			private void AddType(Type type) {
				if (type.IsArray) {
					AddType(type.GetElementType());
				}
				if (!m_Types.Add(type)) {
					return;
				}
				for (Type t = type; t != null; t = t.BaseType) {
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (!field.IsNotSerialized) {
							AddType(field.FieldType);
						}
					}
				}
			}

			/// <summary>
			/// The type is resolved by name and assembly. Anything unresolved or outside the set
			/// throws, and LoadFile's catch absorbs that.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName) {
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !m_Types.Contains(type)) {
					throw new SerializationException("Not a save data type: " + typeName);
				}
				return type;
			}
		}

		/// <summary>
		/// Returns null for a type not marked serializable, and otherwise the Base64 text of its
		/// BinaryFormatter bytes.
		/// </summary>
		protected string SerializeObjectToString(System.Object o) {
			if (o.GetType ().IsSerializable)
			{
				using (MemoryStream stream = new MemoryStream())
				{
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Serialize(stream, o);
					return System.Convert.ToBase64String(stream.ToArray());
				}
			}
			return null;
		}

		/// <summary>
		/// This is the inverse of SerializeObjectToString. Input that is not Base64 throws
		/// FormatException.
		/// </summary>
		protected System.Object DeserializeObjectFromString(string str) {
			byte [] directoryBytes = System.Convert.FromBase64String(str);
			using (MemoryStream directoryStream = new MemoryStream(directoryBytes))
			{
				BinaryFormatter bf = new BinaryFormatter();
				return bf.Deserialize(directoryStream);
			}
		}

		public string GetXMLSerialisationString() {
			return "Can't get xml serialsation in non editor builds";
		}

		#endregion
	}
}
