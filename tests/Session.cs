using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program started afresh, as a new process would be, in a home folder of its own, and driven by
/// the host's commands, as a user drives it.
/// </summary>
public sealed class Session
{
	public readonly string home;

	/// <param name="sameHome">Starts again in the home folder of the session before, as a restart of the program.</param>
	public Session(bool owned = true, bool sameHome = false)
	{
		this.home = sameHome ? Environment.GetEnvironmentVariable("HOME") : Directory.CreateTempSubdirectory("scenario-creator-test").FullName;
		Environment.SetEnvironmentVariable("HOME", this.home);
		// As in a user's home: without it .NET gives no local application data folder, and the scenarios land in "/".
		Directory.CreateDirectory(Path.Combine(this.home, ".local", "share"));
		Steamworks.SteamApps.SetSubscribedForTests(owned);
		Program.Start();
		ConsoleHost.Settle();
	}

	/// <summary>The terms accepted, as every session past the start needs.</summary>
	public Session AcceptTerms()
	{
		Do("click Terms_Overlay/acceptToggle", "click Terms_Overlay/acceptButton");
		return this;
	}

	/// <summary>A new scenario made from the title screen, with the named lab toggles ("diseaseToggle", ...) switched on.</summary>
	public static Session NewScenario(params string[] labToggles)
	{
		Session s = new Session().AcceptTerms();
		s.Do("click Title_Screen/createScenarioButton");
		s.Do(labToggles.Select(toggle => "click New_Overlay/" + toggle).ToArray());
		s.Do("click New_Overlay/createScenarioButton");
		return s;
	}

	/// <summary>Carries out the commands and gives what they printed.</summary>
	public string Do(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			ConsoleHost.Execute(command, output);
		return output.ToString();
	}

	public bool Shown(string screen)
	{
		return Do("screens").Split('\n').Contains(screen + " shown");
	}

	/// <summary>The text a "show" command printed for one widget path, e.g. "Title_Screen/gameVersionNumber".</summary>
	public string Widget(string path)
	{
		string line = Do("show " + path).Split(Environment.NewLine).FirstOrDefault(l => l.StartsWith(path + ": "));
		return line == null ? null : line.Substring(path.Length + 2);
	}
}

/// <summary>
/// Runs a test in a load context of its own, where the program, its stand-ins and the test are loaded
/// afresh, so that every static starts as in a new process.
/// </summary>
public sealed class Isolated : AssemblyLoadContext
{
	static readonly string[] fresh = { "ScenarioCreator", "Stubs", "Tests" };

	Isolated() : base(isCollectible: true) { }

	protected override Assembly Load(AssemblyName name)
	{
		return fresh.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
	}

	public static void Run(Action test)
	{
		Isolated context = new Isolated();
		try
		{
			Type type = context.LoadFromAssemblyName(new AssemblyName("Tests")).GetType(test.Method.DeclaringType.FullName);
			MethodInfo method = type.GetMethod(test.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			object target = method.IsStatic ? null : type.GetField("<>9", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) ?? Activator.CreateInstance(type);
			method.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			context.Unload();
		}
	}
}
