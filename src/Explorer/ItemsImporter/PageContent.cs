#region Using Directives

using System;
using System.Reflection;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.Explorer.ItemsImporter
{
	/// <summary>
	///   Defines the <see cref = "PageContent" />
	/// </summary>
	public class PageContent
	{
		#region Properties

		/// <summary>
		///   Gets the AssemblyPath
		/// </summary>
		public string AssemblyPath { get; private set; }

		/// <summary>
		///   Gets the ClassName
		/// </summary>
		public string ClassName { get; private set; }

		/// <summary>
		///   Gets the ConstructorParameter
		/// </summary>
		public string ConstructorParameter { get; private set; }

		/// <summary>
		///   Gets the Namespace
		/// </summary>
		public string ContentNamespace { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref = "PageContent" /> class.
		/// </summary>
		/// <param name = "assemblyPath">The assembly path.</param>
		/// <param name = "contentNamespace">The namespace of the content.</param>
		/// <param name = "className">The class name.</param>
		/// <param name = "constructorParameter">The constructor parameter.</param>
		public PageContent(string assemblyPath, string contentNamespace, string className, string constructorParameter)
		{
			AssemblyPath = assemblyPath;
			ContentNamespace = contentNamespace;
			ClassName = className;
			ConstructorParameter = constructorParameter;
		}

		#endregion

		#region Public Methods

		/// <summary>
		///   The <see cref = "Create" />.
		/// </summary>
		/// <returns>The <see cref = "object" /> which is converted to T.</returns>
		public T Create<T>()
		{
			// Every call loads from AssemblyPath again. Nothing is cached in this class.
			var assembly = Assembly.LoadFrom(AssemblyPath);
			// Namespace "A.B" and class "Page" give "A.B.Page". An unknown name gives a null type,
			// and CreateInstance then throws.
			var type = assembly.GetType(String.Format("{0}.{1}", ContentNamespace, ClassName));
			// Null, empty or whitespace selects the parameterless constructor. Anything else needs
			// a constructor taking one string.
			if (!String.IsNullOrWhiteSpace(ConstructorParameter))
			{
				return (T) Activator.CreateInstance(type, ConstructorParameter);
			}
			return (T) Activator.CreateInstance(type);
		}

		/// <summary>
		///   The <see cref = "Create" />.
		/// </summary>
		/// <returns>The <see cref = "object" /> which is converted to T.</returns>
		public T Create<T>(params object[] args)
		{
			var assembly = Assembly.LoadFrom(AssemblyPath);
			var type = assembly.GetType(String.Format("{0}.{1}", ContentNamespace, ClassName));
			// args choose the constructor. If the instance is not a T, the cast throws.
			return (T) Activator.CreateInstance(type, args);
		}

		#endregion
	}
}
