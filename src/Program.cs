/*
 * A console launcher that, unless a marker file exists in the working directory, greets the user
 * by a name read from or saved to a data file and then loops over a text menu. When the marker is
 * present, it starts a child executable and exits at once. The menu can run a batch script and
 * report its exit code, start the child process, open a settings submenu that creates or deletes
 * the marker, or exit. All paths are relative, so every file lookup depends on the current working
 * directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

class Program
{
    /// <summary>
    /// GetUsername writes to this relative path without creating the UserData folder, so the folder
    /// must already exist for the first-run write to succeed.
    /// </summary>
    private static readonly string DATA_FILE = Path.Combine("UserData", "data.txt");
    private static readonly string CONFIG_FILE = Path.Combine("UserData", "cfg.py");
    /// <summary>
    /// Only the presence of this file matters; its content is never read, and its existence makes
    /// Main skip the greeting and menu.
    /// </summary>
    private const string DISABLE_FILE = "loader_disable.txt";

    static void Main()
    {
        if (!File.Exists(DISABLE_FILE))
        {
            Console.Title = "Loader.exe";
            Console.Clear();
            Console.ForegroundColor = ConsoleColor.Yellow;

            string username = GetUsername();
            Console.WriteLine("Hello, " + username + "!");
            Thread.Sleep(2000);

            MainMenu();
        }
        else
        {
            StartProcess();
        }
    }

    /// <summary>
    /// All lines are read before the StreamWriter opens, because opening it truncates the file.
    /// Every line starting with option is replaced by "option = value", so if one key is a prefix
    /// of another, such as "a" and "ab", both lines are rewritten. An option with no matching line
    /// is not added.
    /// </summary>
    private static void UpdateConfig(string option, string value)
    {
        string[] lines = File.ReadAllLines(CONFIG_FILE);
        using (StreamWriter writer = new StreamWriter(CONFIG_FILE))
        {
            foreach (string line in lines)
            {
                if (line.StartsWith(option))
                {
                    writer.WriteLine(option + " = " + value);
                }
                else
                {
                    writer.WriteLine(line);
                }
            }
        }
    }

    /// <summary>
    /// Only the first line starting with option is checked, and it returns true only when the text
    /// after its first '=' trims to "1". For example, "x = 1" gives true, "x = 0" gives false, and
    /// no matching line gives false. A matching line with no '=' makes Split return one element, so
    /// indexing [1] throws IndexOutOfRangeException.
    /// </summary>
    private static bool LoadConfig(string option)
    {
        string[] lines = File.ReadAllLines(CONFIG_FILE);
        foreach (string line in lines)
        {
            if (line.StartsWith(option))
            {
                return line.Split('=')[1].Trim() == "1";
            }
        }
        return false;
    }

    private static string GetUsername()
    {
        // A missing or zero-length file triggers the prompt, but a file holding only whitespace
        // passes this check and yields an empty name after Trim.
        if (!File.Exists(DATA_FILE) || new FileInfo(DATA_FILE).Length == 0)
        {
            Console.Write("Please enter your username: ");
            Console.Write("> ");
            string username = Console.ReadLine();
            // The name is saved and returned exactly as typed, while later runs trim it on read.
            File.WriteAllText(DATA_FILE, username);
            return username;
        }
        else
        {
            return File.ReadAllText(DATA_FILE).Trim();
        }
    }

    private static void MainMenu()
    {
        // This loop ends only when ExitProgram or StartProcess terminates the process;
        // SettingsMenu returns back into it.
        while (true)
        {
            Console.Clear();
            Console.WriteLine("If Anonim tool is not functioning properly, your first step should be to run this script with administrative privileges.");
            Console.WriteLine("[1] Start installing library");
            Console.WriteLine("[2] Start Anonim tool");
            Console.WriteLine("[3] Settings");
            Console.WriteLine("[4] Exit");
            Console.Write("Please choose an option: ");
            string choice = Console.ReadLine();

            switch (choice)
            {
                case "1":
                    InstallLibraries();
                    break;
                case "2":
                    StartAnonimTool();
                    break;
                case "3":
                    SettingsMenu();
                    break;
                case "4":
                    ExitProgram();
                    break;
                default:
                    Console.WriteLine("Invalid choice. Please enter 1, 2, 3, or 4.");
                    Thread.Sleep(2000);
                    break;
            }
        }
    }

    private static void InstallLibraries()
    {
        Console.Clear();
        Console.WriteLine("\nThis can take up to 5 minutes...");
        Thread.Sleep(2000);
        // The call blocks until the script ends, and an exit code of 0 is the only result reported
        // as success.
        Process install = Process.Start("lib.bat");
        install.WaitForExit();
        Console.Clear();
        Console.WriteLine(install.ExitCode == 0 ? "Successfully installed libraries." : "Failed to install libraries.");
        Console.WriteLine("Press Enter to continue...");
        Console.ReadLine();
    }

    private static void StartAnonimTool()
    {
        Console.Clear();
        Console.WriteLine("Loading...");
        Thread.Sleep(2000);
        Console.Clear();
        Console.WriteLine("Starting Anonim tool...");
        StartProcess();
    }

    private static void StartProcess()
    {
        // The child is started without waiting for it, and this process then exits with code 1, so
        // nothing after a call to this method runs.
        Process.Start(Path.Combine("Process", "Process.exe"));
        Environment.Exit(1);
    }

    private static void ExitProgram()
    {
        Console.Clear();
        Console.WriteLine("Exiting...");
        Thread.Sleep(1000);
        Environment.Exit(1);
    }

    private static void SettingsMenu()
    {
        while (true)
        {
            Console.Clear();
            Console.WriteLine("Settings");
            Console.WriteLine("[1] Enable loader");
            Console.WriteLine("[2] Disable loader");
            Console.WriteLine("[3] Back to main menu");
            Console.Write("Please choose an option: ");
            string choice = Console.ReadLine();

            switch (choice)
            {
                case "1":
                    EnableLoader();
                    break;
                case "2":
                    DisableLoader();
                    break;
                case "3":
                    return;
                default:
                    Console.WriteLine("Invalid choice. Please enter 1, 2, or 3.");
                    Thread.Sleep(2000);
                    break;
            }
        }
    }

    private static void EnableLoader()
    {
        if (File.Exists(DISABLE_FILE))
        {
            File.Delete(DISABLE_FILE);
            Console.WriteLine("Loader enabled.");
        }
        else
        {
            Console.WriteLine("Loader is already enabled.");
        }
        Thread.Sleep(2000);
    }

    private static void DisableLoader()
    {
        if (!File.Exists(DISABLE_FILE))
        {
            // An empty file is enough, because Main checks only whether it exists.
            File.WriteAllText(DISABLE_FILE, string.Empty);
            Console.WriteLine("Loader disabled.");
        }
        else
        {
            Console.WriteLine("Loader is already disabled.");
        }
        Thread.Sleep(2000);
    }

    private static void RunCommand(string command)
    {
        // cmd /c runs the command and then closes; the window is hidden and the call waits until
        // the command finishes.
        ProcessStartInfo psi = new ProcessStartInfo("cmd", "/c " + command)
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };

        using (Process process = new Process())
        {
            process.StartInfo = psi;
            process.Start();
            process.WaitForExit();
        }
    }
}
