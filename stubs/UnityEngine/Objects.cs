// Stand-in for the Unity engine (not Unity's code): objects, components, Instantiate and SendMessage,
// only what the game's scripts and the example use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be passed here; Unity's Instantiate also clones a component
			// along with its object.
			return ((GameObject)original).Copy();
		}

		/// <summary>
		/// The object and its children are destroyed at once; Unity's destroy takes effect at the
		/// end of the current frame.
		/// </summary>
		public static void DestroyObject(Object obj)
		{
			((GameObject)obj).Destroy();
		}

		//有効なオブジェクトの T を全部
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Engine.mObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.mComponents).OfType<T>().ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Rigidbody2D rigidbody2D
		{
			get { return GetComponent<Rigidbody2D>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		//名前のメソッドがあれば呼ぶ（private も）
		internal void Invoke(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			if (method != null)
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool mStarted;
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		internal List<Transform> mChildren = new List<Transform>();
		private Transform mParent;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				mParent?.mChildren.Remove(this);
				mParent = value;
				mParent?.mChildren.Add(this);
			}
		}

		public void Rotate(Vector3 axis, float angle)
		{
			eulerAngles = eulerAngles + axis * angle;
		}
	}

	public class GameObject : Object
	{
		public Transform transform;

		internal List<Component> mComponents = new List<Component>();
		private bool mActive = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.mObjects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name)
		{
			return Engine.mObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value)
		{
			//有効になったら既定のクリップを再生
			if (value && !mActive)
			{
				GetComponent<Animation>()?.PlayDefault();
			}

			mActive = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Add(new T());
		}

		public T GetComponent<T>() where T : Component
		{
			return mComponents.OfType<T>().FirstOrDefault();
		}

		public void SendMessage(string methodName, object value = null)
		{
			// A method name that no component has is skipped silently; Unity's SendMessage logs an
			// error by default when nothing receives it.
			foreach (Component component in mComponents.ToArray())
			{
				component.Invoke(methodName, value);
			}
		}

		private Component Add(Component component)
		{
			component.gameObject = this;
			mComponents.Add(component);
			return component;
		}

		//子ごとコピーして、コピーの中を指す公開フィールドはコピーを指すようにする
		internal GameObject Copy()
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(copies);

			foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component))
			{
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					object value = field.GetValue(pair.Key);
					Object inside;
					// Only public fields reach the copy, so internal and private state such as
					// mStarted starts fresh; Unity also copies private fields marked for
					// serialization.
					field.SetValue(pair.Value, value is Object && copies.TryGetValue((Object)value, out inside) ? inside : value);
				}
			}

			return copy;
		}

		private GameObject CopyTree(Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(name);
			copy.mActive = mActive;
			copies[this] = copy;
			copies[transform] = copy.transform;

			foreach (Component component in mComponents.Where(c => !(c is Transform)))
			{
				copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
			}

			foreach (Transform child in transform.mChildren)
			{
				child.gameObject.CopyTree(copies).transform.parent = copy.transform;
			}

			return copy;
		}

		internal void Destroy()
		{
			foreach (Transform child in transform.mChildren.ToArray())
			{
				child.gameObject.Destroy();
			}

			mActive = false;
			transform.parent = null;
			Engine.mObjects.Remove(this);
		}
	}
}
