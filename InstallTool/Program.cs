using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;

namespace InstallTool {
  class Program {
    /// <summary>
    /// Each argument is checked on its own, so one call can run several actions in this order: add
    /// the server rule, clean up client autostart, then remove the service.
    /// </summary>
    static void Main(string[] args) {
      if (args.Contains("ins-server")) {
        // On 64-bit Windows this uses the x86 Program Files path, which is where a 32-bit install
        // places the server executable.
        if (Environment.Is64BitOperatingSystem) {
          // In the Windows Firewall COM API, action 1 means allow and direction 1 means inbound.
          AddRule("NetSleep Server Inbound", "NetSleep Server Inbound Allow Rule", 1, 1, @"C:\Program Files (x86)\Harbor Point Labs\NetSleep Server\NetSleep Server.exe");
        }
        else {
          AddRule("NetSleep Server Inbound", "NetSleep Server Inbound Allow Rule", 1, 1, @"C:\Program Files\Harbor Point Labs\NetSleep Server\NetSleep Server.exe");
        }
      }

      if (args.Contains("remove-from-client")) {
        try {
          // CreateSubKey creates the current user's Run key if it is absent, and DeleteValue with
          // false does not throw when the value is missing.
          using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\MICROSOFT\WINDOWS\CURRENTVERSION\Run", true)) {
            if (key != null) {
              key.DeleteValue("NetSleep Client", false);
            }

            key.Close();
          }

          // The client entry is also removed from the Run key of every user hive loaded under
          // HKEY_USERS, not only the current user's.
          string[] userSids = Registry.Users.GetSubKeyNames();


          foreach (string userSid in userSids) {
            // Only ordinary account SIDs are kept, and their _Classes companion hives are skipped.
            if (userSid.StartsWith("S-1-5-21") && !userSid.EndsWith("_Classes")) {
              using (RegistryKey key = Registry.Users.OpenSubKey($@"{userSid}\SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true)) {
                if (key != null && key.GetValue("NetSleep Client") != null) {
                  key.DeleteValue("NetSleep Client", false);
                }
              }
            }
          }
        }
        catch (Exception ex) {
          Console.WriteLine("Error: " + ex.Message);
        }
      }

      if (args.Contains("del")) {
        try {
          // UseShellExecute must be true for the runas verb, which asks for elevation. Each
          // command finishes before the next one starts.
          using (Process process = Process.Start(new ProcessStartInfo {
            FileName = "sc.exe",
            Arguments = "delete \"NetSleepServerService\"",
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
            UseShellExecute = true,
            Verb = "runas"
          })) {
            process.WaitForExit();
          }

          using (Process process = Process.Start(new ProcessStartInfo {
            FileName = "net.exe",
            Arguments = "stop NetSleepServerService",
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
            UseShellExecute = true,
            Verb = "runas"
          })) {
            process.WaitForExit();
          }
        }
        catch (Exception ex) {
          Console.WriteLine("Error: " + ex.Message);
        }

        // This runs even if the service commands failed, because their exceptions are caught
        // above.
        RemoveRule("NetSleep Server Inbound");
      }

      // The exit code is 0 whatever failed, so errors show only as console text.
      Environment.Exit(0);
    }

    static void AddRule(string ruleName, string description, int action, int direction, string applicationName) {
      try {
        // The COM types are late-bound. With throwOnError, a missing ProgID throws and lands in
        // the catch below.
        Type tNetFwRule = Type.GetTypeFromProgID("HNetCfg.FWRule", throwOnError: true);
        Type tNetFwPolicy2 = Type.GetTypeFromProgID("HNetCfg.FwPolicy2", throwOnError: true);

        dynamic newRule = Activator.CreateInstance(tNetFwRule);
        newRule.Name = ruleName;
        newRule.Description = description;
        newRule.Action = action;
        newRule.Direction = direction;
        newRule.ApplicationName = applicationName;
        newRule.Enabled = true;
        // Applies the rule to every interface type.
        newRule.InterfaceTypes = "All";

        dynamic firewallPolicy = Activator.CreateInstance(tNetFwPolicy2);
        // Adding the rule to the policy's Rules collection registers it with the firewall.
        firewallPolicy.Rules.Add(newRule);
      }
      catch (Exception ex) {
        Console.WriteLine("Error: " + ex.Message);
      }
    }

    static void RemoveRule(string ruleName) {
      try {
        Type tNetFwPolicy2 = Type.GetTypeFromProgID("HNetCfg.FwPolicy2", throwOnError: true);
        dynamic firewallPolicy = Activator.CreateInstance(tNetFwPolicy2);

        // Removes the rule by its name, the same name AddRule set.
        firewallPolicy.Rules.Remove(ruleName);
      }
      catch (Exception ex) {
        Console.WriteLine("Error: " + ex.Message);
      }
    }
  }
}
