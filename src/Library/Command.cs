using System.Collections;
using System.Reflection;
using System;
using UnityEngine;

namespace Library
{
/// <summary>
/// A collection of commands and functions to deal with someones else assemblies or classes
/// </summary>
	public class Command
	{
		/// <summary>
		/// Keeps the last assembly loaded through the fallback path.
		/// </summary>
		private static Assembly unity = null;
		
	/// <summary>
	/// Gets the Type
	/// </summary>
	/// <returns>
	/// The Type
	/// </returns>
	/// <param name='TypeName'>
	/// Type name.
	/// </param>
		public static Type GetType(string TypeName)
		{
			// First try to grab the type from the executing Assembly.
			Type CalledType = Type.GetType(TypeName, false);

			if (CalledType != null)
			{
				return CalledType;
			}

				// Falls back to treating the text before the first dot as an assembly name, e.g.
				// "UnityEngine.Rigidbody" loads UnityEngine.
				int dotIndex = TypeName.IndexOf('.');

				if (dotIndex < 0)
				{
					return null;
				}

				string unityAssembly = TypeName.Substring(0, dotIndex);
				// Assembly.Load throws rather than returning null when the assembly is missing, so
				// the null check below does not handle that case.
				unity = System.Reflection.Assembly.Load(unityAssembly);
				
				if (unity == null)
				{
					return null;
				}
				
				return unity.GetType(TypeName);

		}
		
	/// <summary>
	/// Gets the type from a class
	/// </summary>
	/// <returns>
	/// The Type
	/// </returns>
	/// <param name='assemblyName'>
	/// Assembly name.
	/// </param>
	/// <param name='typeName'>
	/// Type name.
	/// </param>
		public static Type GetType(string assemblyName, string typeName)
		{
			Assembly asm = Assembly.Load(assemblyName);
			
			if(asm != null)
				return asm.GetType(typeName);
			else return null; 
		}
		
	/// <summary>
	/// Gets the type from a Unity assembly
	/// </summary>
	/// <returns>
	/// The Type
	/// </returns>
	/// <param name='typeName'>
	/// Type name.
	/// </param>
		public static Type GetUnityType(string typeName)
		{			
			// Prefixes the namespace, so pass a short name such as "Rigidbody".
			typeName = "UnityEngine."+typeName; 
			return Assembly.Load("UnityEngine").GetType(typeName);
		}

		/// <summary>
		/// Execute the specified command which holds the class name and function name as string
		/// can only run static functions
		/// </summary>
		/// <param name='command'>
		/// script command in format "scriptClassName.FunctionName"
		/// </param>
		public static void Execute( string command )
		{
			// check if command got a class 
			string[] commands = command.Split('.'); 

			if (commands.Length < 2)
			{
				return; 
			}

			string className = commands[0]; 
			string funcName = commands[1]; 

			Type type = GetType(className); 

			if (type != null)
			{
				// Throws an ambiguity exception if the name has several static overloads.
				MethodInfo mi = type.GetMethod(funcName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
	
				if (mi != null)
				{					
					// The target method must take no parameters, or Invoke throws.
					mi.Invoke(null, null);
				}
			}
		}

		public static void Execute(string command, float delay, MonoBehaviour script)
		{
			// A throwaway instance hosts the coroutine; it stops if script is disabled or
			// destroyed.
			script.StartCoroutine(new Command().WaitFor(command, delay)); 
		}

		public IEnumerator WaitFor(string command, float time)
		{
			yield return new WaitForSeconds(time); 
			
			Execute(command); 
		}

		/// <summary>
		/// Executes a static command by name with the specified passed parameter.
		/// </summary>
		/// <param name='command'>
		/// Command in format "scriptClassName.FunctionName".
		/// </param>
		/// <param name='parameter'>
		/// Parameter.
		/// </param>
		public static void Execute(string command, object parameter)
		{				
			// check if command got a class 
			string[] commands = command.Split('.'); 

			// Unlike the parameterless version, extra dot parts are rejected with a warning.
			if (commands.Length != 2)
			{
				UnityEngine.Debug.LogWarning(command + ": execute failed!"); 
				return; 
			}

			string className = commands[0]; 
			string funcName = commands[1]; 
			
			Type type = GetType(className); 

			if (type != null)
			{
					
				MethodInfo mi;

				if(parameter != null)
				{
					Type paramType = parameter.GetType(); 
					Type[] param = new Type[1]; 
					param[0] = paramType; 
					
					// This lookup matches only public methods and is not limited to static ones;
					// an instance method found here fails in Invoke with a null target.
					mi = type.GetMethod(funcName, param);
				}
				else mi = type.GetMethod(funcName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

				if (mi != null)
				{	
					// A null parameter selects a parameterless method rather than passing null.
					object[] param = parameter == null ? null : new object[]{parameter}; 
					
					mi.Invoke(null, param);
				}
				else UnityEngine.Debug.LogWarning(funcName + ": not found!"); 
			}
			else UnityEngine.Debug.LogWarning(className + ": not found!");
		}
	}


}
