/*
 * Decides how the program was started, keeps a single running instance and opens the main form.
 * StartMode turns the arguments into a mode string, and Main uses that mode to warn and exit, run
 * a self-test, signal a copy that is already running, or start HubForm with texts picked by
 * Language. A named mutex marks the running instance, and a named event lets a later launch bring
 * it forward. Job places child processes into one shared job object.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace BriviLia {
 public static class Program {
  public const string Version="1.4.0"; public const string HubUrl="https://community-site.example/manager"; public const string HomeUrl="https://community-site.example"; public const int Port=18765;
  private const string MutexName=@"Local\BriviLia.App"; public const string ShowEventName=@"Local\BriviLia.App.Show";
  public static string StartMode(string[] args){
   if(args.Length==0) return "start"; if(args.Length==1&&args[0]=="--updated") return "updated";
   if(args.Length!=2||args[0]!="--protocol") return "invalid";
   // A null link becomes empty so the length check cannot throw.
   string u=args[1]??"";
   return u.Length<=64&&System.Text.RegularExpressions.Regex.IsMatch(u,@"^torrizo:/{0,2}start/?$",System.Text.RegularExpressions.RegexOptions.IgnoreCase)?"protocol-start":"invalid";
  }
  public static string Dir{get{return Path.GetDirectoryName(Application.ExecutablePath);}}
  /// <summary>
  /// Falls back to "en" when the file is missing, unreadable, or names a language that is not a key
  /// of Texts.All.
  /// </summary>
  public static string Language(){try{string p=File.ReadAllText(Path.Combine(Dir,"sprache.txt"),Encoding.UTF8).Trim();if(Texts.All.ContainsKey(p))return p;}catch{}return "en";}
  [STAThread] static int Main(string[] args){
   string mode=StartMode(args); var t=Texts.All[Language()];
   // This check must come before the invalid check, because StartMode classifies "--selftest" as
   // invalid.
   if(args.Length==1&&args[0]=="--selftest") return SelfTest();
   if(mode=="invalid"){MessageBox.Show(t[Texts.Invalid],"BriviLia",MessageBoxButtons.OK,MessageBoxIcon.Warning);return 2;}
   bool created;
   // The caller owns the mutex on creation, and created is false when another instance already
   // holds the name.
   using(var mutex=new Mutex(true,MutexName,out created)){
    if(!created){
     // A second launcher brings the running instance forward.
     if(mode=="start"){
      try{ EventWaitHandle.OpenExisting(ShowEventName).Set(); }
      catch{}
     }
     return 0;
    }
    // Application.Run blocks until the form closes, so the mutex stays held and later launches see
    // created as false.
    Application.EnableVisualStyles(); Application.SetCompatibleTextRenderingDefault(false); Application.Run(new HubForm(mode,t)); GC.KeepAlive(mutex); return 0;
   }
  }
  /// <summary>
  /// Writes one mode per line to stdout, with the "--updated" case last, followed by the language
  /// count. It always returns 0.
  /// </summary>
  static int SelfTest(){
   string[][] cases={new string[]{},new string[]{"--protocol","torrizo://start"},new string[]{"--protocol","torrizo://start/"},new string[]{"--protocol","TORRIZO:start"},new string[]{"--protocol","torrizo://install?url=x"},new string[]{"--protocol","torrizo://start/../x"},new string[]{"C:\\x.scs"},new string[]{"--protocol"}};
   var sb=new StringBuilder(); foreach(string[] c in cases)sb.Append(StartMode(c)).Append('\n'); sb.Append(StartMode(new[]{"--updated"})).Append('\n'); sb.Append("languages=").Append(Texts.All.Count).Append('\n'); Console.Out.Write(sb.ToString()); return 0;
  }
 }
 static class Job {
  /// <summary>
  /// These layouts are passed by ref with their marshalled size, so field order and types decide
  /// what the native call reads.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)] private struct BASIC { public long PerProcessUserTimeLimit; public long PerJobUserTimeLimit; public uint LimitFlags; public UIntPtr MinimumWorkingSetSize,MaximumWorkingSetSize; public uint ActiveProcessLimit; public UIntPtr Affinity; public uint PriorityClass,SchedulingClass; }
  [StructLayout(LayoutKind.Sequential)] private struct IO { public ulong ReadOperationCount,WriteOperationCount,OtherOperationCount,ReadTransferCount,WriteTransferCount,OtherTransferCount; }
  [StructLayout(LayoutKind.Sequential)] private struct EXTENDED { public BASIC Basic; public IO Io; public UIntPtr ProcessMemoryLimit,JobMemoryLimit,PeakProcessMemoryUsed,PeakJobMemoryUsed; }
  [DllImport("kernel32.dll",CharSet=CharSet.Unicode)] private static extern IntPtr CreateJobObject(IntPtr attributes,string name);
  [DllImport("kernel32.dll")] private static extern bool SetInformationJobObject(IntPtr job,int cls,ref EXTENDED info,uint len);
  [DllImport("kernel32.dll")] private static extern bool AssignProcessToJobObject(IntPtr job,IntPtr process);
  private static IntPtr handle=IntPtr.Zero;
  /// <summary>
  /// The first call creates the job and sets its flags; later calls reuse the handle. Failures are
  /// swallowed, so the process keeps running without being attached.
  /// </summary>
  public static void Attach(Process p){try{if(handle==IntPtr.Zero){handle=CreateJobObject(IntPtr.Zero,null);EXTENDED i=new EXTENDED();i.Basic.LimitFlags=0x1000|0x2000;SetInformationJobObject(handle,9,ref i,(uint)Marshal.SizeOf(typeof(EXTENDED)));}AssignProcessToJobObject(handle,p.Handle);}catch{}}
 }
}
