using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DataCollector;
using DataCollector.Screens;
using Xunit;

namespace Tests
{
    // What a run packs (CollectionManager.FinalZipAndCopy) and the run file MainForm writes per scan type.
    [Collection("DataCollector GUI")]
    public class RunTests
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dcrun-" + Guid.NewGuid().ToString("N"))).FullName;

        static List<string> Entries(string zip)
        {
            using (Ionic.Zip.ZipFile z = Ionic.Zip.ZipFile.Read(zip))
                return z.Entries.Select(e => e.FileName).OrderBy(n => n).ToList();
        }

        [Fact]
        public void FinalZipAndCopyPacksTheFilesOfTheCollectorsThatRan()
        {
            string local = Path.Combine(dir, "PC-1");
            foreach (string f in new[] { local + ".cdf", local + ".sdf", local + ".wdf", Path.Combine(dir, "scan1.ndf"), Path.Combine(dir, "scan3.ndf") })
                File.WriteAllText(f, f);

            // network and local: the .ndf (then removed) and the .cdf, no .wdf of an earlier security run
            CollectionManager.FinalZipAndCopy(dir, "scan1.zip", local, true, true, false, false);
            Assert.Equal(new[] { "PC-1.cdf", "scan1.ndf" }, Entries(Path.Combine(dir, "scan1.zip")));
            Assert.False(File.Exists(Path.Combine(dir, "scan1.ndf")));

            // security, HIPAA: .hdf with the .sdf and the .wdf
            CollectionManager.FinalZipAndCopy(dir, "scan2", local, false, false, true, true);
            Assert.Equal(new[] { "PC-1.sdf", "PC-1.wdf" }, Entries(Path.Combine(dir, "scan2.hdf")));

            // no archive written (its name is taken by a folder): the caller is told, and the .ndf stays
            Directory.CreateDirectory(Path.Combine(dir, "scan3.zip"));
            Assert.ThrowsAny<Exception>(() => CollectionManager.FinalZipAndCopy(dir, "scan3", local, true, false, false, false));
            Assert.True(File.Exists(Path.Combine(dir, "scan3.ndf")));
        }

        static List<string> Section(List<string> lines, string name)
        {
            int start = lines.IndexOf("# " + name + " START"), end = lines.IndexOf("# " + name + " END");
            return start < 0 ? null : lines.Skip(start + 1).Take(end - start - 1).ToList();
        }

        [Fact]
        public void RunFileHoldsTheSwitchesOfEachScanType()
        {
            MainForm form = new MainForm();
            ScanTypeScreen scanType = (ScanTypeScreen)typeof(MainForm).GetField("scanTypeScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            string cwd = Directory.GetCurrentDirectory();
            string ndp = Path.Combine(dir, "in.ndp"), saved = Path.Combine(dir, "out.ndp");
            // scan types in this order on one window: a section of an earlier save must not stay behind
            foreach (string type in new[] { "ndc", "ndc,skipdc", "sdc", "sdc,sdcnet", "ldc" })
            {
                File.WriteAllLines(ndp, new[] { "-credsuser", "admin", "-credspwd", "pw", "-credsdomain", "corp.example", "-ipranges", "10.0.0.1-10.0.0.2",
                    "-portserver", "127.0.0.1", "-outdir", dir, "-outbase", "scan1", "-scantype", type.Replace(",skipdc", ""), type.EndsWith("skipdc") ? "-skipdc" : "-nolog" });
                form.LoadSettingFromFile(ndp);
                scanType.ValidateControls();
                form.SaveRuntimeSettingToFile(saved);
                Directory.SetCurrentDirectory(cwd);

                List<string> lines = File.ReadAllLines(saved).ToList();
                List<string> ndc = Section(lines, "NDC"), sdc = Section(lines, "SDC");
                string ndcText = ndc == null ? "" : string.Join(" ", ndc);
                // built for the network and local collectors (the typed domain is the directory's server)
                bool built = type != "sdc";
                Assert.True(built == ndcText.Contains("-credsdomain corp.example -addc corp.example"), type + ": " + ndcText);
                // AD unless skipped (-skipdc)
                Assert.True((built && type != "ndc,skipdc") == ndc.Contains("-ad"), type + ": " + ndcText);
                // the network collector of a security scan collects for it only
                Assert.Equal(type.StartsWith("sdc"), ndc.Contains("-securityonly"));
                if (type == "sdc")
                    Assert.Equal(new[] { "-securityonly" }, ndc);
                Assert.Equal(type.StartsWith("sdc"), sdc != null && string.Join(" ", sdc).Contains("-testports -testurls -wifi -policies -screensaver -usb -nozip"));
                Assert.Equal(type.StartsWith("sdc"), sdc != null && sdc.Contains("-portserver"));
            }
        }
    }
}
