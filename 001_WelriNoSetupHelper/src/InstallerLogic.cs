/*
 * Grants the group in AUTHORIZED_USERS_SID write access to an installed application's folders and
 * files, and empties the update and version folders on removal. DoInstall checks that each given
 * path exists, then calls one of three static helpers. Each helper reads the object's ACL, adds
 * allow rules, reorders the DACL through CanonicalizeDacl when it is not canonical, and writes the
 * ACL back. An unsupported platform or denied access is only logged to TempFileLog, so setup
 * continues, but a missing path aborts with InstallException. DoUninstall empties folders through
 * the recursive ClearFolder and logs and skips any failure.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Collections.Generic;

namespace WelriNoSetupHelper
{
    /// <summary>
    /// RunInstaller(true) lets installer tools pick up this class. Its lifecycle overrides only
    /// call the base class, so the permission and cleanup work runs only when DoInstall or
    /// DoUninstall is called.
    /// </summary>
    [RunInstaller(true)]
    public class InstallerLogic : Installer
    {
        private const string AUTHORIZED_USERS_SID = "S-1-5-32-545";
        private const string CREATOR_OWNER_SID = "S-1-3-0";

        /// <summary>
        /// Created in InitializeComponent and released in Dispose(bool).
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Adds an explicit Modify allow rule for AUTHORIZED_USERS_SID to a single file, with no
        /// inheritance flags. The rule exists only in the in-memory FileSecurity until
        /// SetAccessControl writes it back.
        /// </summary>
        public static void SetModifyPermissions(FileInfo file)
        {
            try
            {
                FileSecurity fileSecurity = file.GetAccessControl();
                FileSystemAccessRule accessRule = new FileSystemAccessRule(
                    new SecurityIdentifier(AUTHORIZED_USERS_SID), 
                    FileSystemRights.Modify,
                    AccessControlType.Allow);
                fileSecurity.AddAccessRule(accessRule);

                // If the DACL is not canonical after the rule is added, it is reordered in the
                // same FileSecurity object before that object is written back.
                if (!fileSecurity.AreAccessRulesCanonical)
                {
                    TempFileLog.Instance.Log("Plik " + file.FullName + " ma niekanoniczne ACL - poprawiam");
                    CanonicalizeDacl(fileSecurity);
                }
                file.SetAccessControl(fileSecurity);
            }
            catch (PlatformNotSupportedException err)
            {
                TempFileLog.Instance.Log(err.ToString());
                TempFileLog.Instance.Log("Instalacja kontynuowana");
            }
            catch (UnauthorizedAccessException err)
            {
                TempFileLog.Instance.Log(err.ToString());
                TempFileLog.Instance.Log("Instalacja kontynuowana");
            }
        }

        /// <summary>
        /// Builds two rules for a directory. The first is Modify for CREATOR_OWNER_SID, with
        /// InheritOnly propagation: it does not apply to the directory itself but is inherited by
        /// files and subfolders beneath it. The second is Write for AUTHORIZED_USERS_SID, with no
        /// inheritance flags, so it covers only the directory object and not its existing contents.
        /// </summary>
        public static void SetCreateFilePermission(DirectoryInfo dir)
        {
            try
            {
                DirectorySecurity dirAcl = dir.GetAccessControl();
                SecurityIdentifier creatorOwnerSID = new SecurityIdentifier(CREATOR_OWNER_SID);
                SecurityIdentifier authUsersSID = new SecurityIdentifier(AUTHORIZED_USERS_SID);
                FileSystemAccessRule creatorOwnerAccessRule = new FileSystemAccessRule(
                    creatorOwnerSID,
                    FileSystemRights.Modify,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.InheritOnly,
                    AccessControlType.Allow);
                FileSystemAccessRule authUsersAccessRule = new FileSystemAccessRule(
                    authUsersSID,
                    FileSystemRights.Write,
                    AccessControlType.Allow);
                // Both rules go into the same in-memory DirectorySecurity and are applied by one
                // SetAccessControl call.
                dirAcl.AddAccessRule(creatorOwnerAccessRule);
                dirAcl.AddAccessRule(authUsersAccessRule);

                if (!dirAcl.AreAccessRulesCanonical)
                {
                    TempFileLog.Instance.Log("Katalog " + dir.FullName + " ma niekanoniczne ACL - poprawiam");
                    CanonicalizeDacl(dirAcl);
                }
                dir.SetAccessControl(dirAcl);
            }
            catch (PlatformNotSupportedException err)
            {
                TempFileLog.Instance.Log(err.ToString());
                TempFileLog.Instance.Log("Instalacja kontynuowana");
            }
            catch (UnauthorizedAccessException err)
            {
                TempFileLog.Instance.Log(err.ToString());
                TempFileLog.Instance.Log("Instalacja kontynuowana");
            }
        }

        /// <summary>
        /// Grants AUTHORIZED_USERS_SID data, attribute, execute, delete, read-permission and
        /// synchronize rights. ContainerInherit with ObjectInherit and PropagationFlags.None
        /// applies the rule to the directory itself and to the files and subfolders that inherit
        /// from it. The mask leaves out ChangePermissions and TakeOwnership.
        /// </summary>
        public static void SetFullFilePermission(DirectoryInfo dir)
        {
            try
            {
                DirectorySecurity dirAcl = dir.GetAccessControl();
                FileSystemAccessRule authUsersFull = new FileSystemAccessRule(
                    new SecurityIdentifier(AUTHORIZED_USERS_SID),
                    FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |    //File    
                    FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, 
                    PropagationFlags.None, 
                    AccessControlType.Allow);
                dirAcl.AddAccessRule(authUsersFull);

                if (!dirAcl.AreAccessRulesCanonical)
                {
                    TempFileLog.Instance.Log("Katalog " + dir.FullName + " ma niekanoniczne ACL - poprawiam");
                    CanonicalizeDacl(dirAcl);
                }
                dir.SetAccessControl(dirAcl);
            }
            catch (PlatformNotSupportedException err)
            {
                TempFileLog.Instance.Log(err.ToString());
                TempFileLog.Instance.Log("Instalacja kontynuowana");
            }
            catch (UnauthorizedAccessException err)
            {
                TempFileLog.Instance.Log(err.ToString());
                TempFileLog.Instance.Log("Instalacja kontynuowana");
            }
        }

        /// <summary>
        /// Rebuilds a non-canonical DACL in this order: explicit deny, explicit object deny,
        /// explicit allow, explicit object allow, then all inherited entries. Each group keeps its
        /// original relative order. Only the Access section of objectSecurity is changed, in
        /// memory, and callers persist it afterwards. Example: [inherited allow A, explicit allow
        /// B, explicit deny C] becomes [C, B, A].
        /// </summary>
        private static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
        {
            if (objectSecurity == null)
            {
                throw new ArgumentNullException("objectSecurity");
            }
            // An ACL that is already canonical is left untouched.
            if (objectSecurity.AreAccessRulesCanonical)
            {
                return;
            }

            RawSecurityDescriptor memberDescriptor = new RawSecurityDescriptor(objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));
            List<CommonAce> standardDeniedAces = new List<CommonAce>();
            List<CommonAce> standardAllowedAces = new List<CommonAce>();
            List<CommonAce> systemInheritedAces = new List<CommonAce>();
            List<CommonAce> objectSpecificDeniedAces = new List<CommonAce>();
            List<CommonAce> objectSpecificAllowedAces = new List<CommonAce>();

            foreach (CommonAce currentAce in memberDescriptor.DiscretionaryAcl)
            {
                // Inherited entries all go last, whether they allow or deny, so explicit entries
                // always come before them.
                if ((currentAce.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                {
                    systemInheritedAces.Add(currentAce);
                }
                else
                {
                    // ACE types other than these four go into no list, and the count check below
                    // detects them.
                    switch (currentAce.AceType)
                    {
                        case AceType.AccessAllowed:
                            standardAllowedAces.Add(currentAce);
                            break;
                        case AceType.AccessDenied:
                            standardDeniedAces.Add(currentAce);
                            break;
                        case AceType.AccessAllowedObject:
                            objectSpecificAllowedAces.Add(currentAce); 
                            break;
                        case AceType.AccessDeniedObject:
                            objectSpecificDeniedAces.Add(currentAce);
                            break;
                    }
                }
            }

            int aceIndex = 0;
            // Capacity equals the original entry count, because every entry is expected to be
            // copied back.
            RawAcl newDacl = new RawAcl(memberDescriptor.DiscretionaryAcl.Revision, memberDescriptor.DiscretionaryAcl.Count);

            standardDeniedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            objectSpecificDeniedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            standardAllowedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            objectSpecificAllowedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
            systemInheritedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            // If any entry went into no list, the rebuilt DACL would be missing it, so the method
            // returns and keeps the original. Example: 5 ACEs, one of them of another type, leave
            // aceIndex at 4, and nothing is replaced.
            if (aceIndex != memberDescriptor.DiscretionaryAcl.Count)
            {
                return;
            }
            memberDescriptor.DiscretionaryAcl = newDacl;

            // The reordered DACL is written back through its Access-section SDDL into the same
            // objectSecurity instance.
            objectSecurity.SetSecurityDescriptorSddlForm(memberDescriptor.GetSddlForm(AccessControlSections.Access), AccessControlSections.Access);
        }

        
        public InstallerLogic()
        {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        /// <summary>
        /// Applies permissions in a fixed order: targetDir gets SetCreateFilePermission, updatesDir
        /// and versionDir get SetFullFilePermission, then each listed file gets
        /// SetModifyPermissions. The first missing path throws InstallException, and changes
        /// already written to earlier paths stay in place. With no files passed, only the three
        /// directories are processed.
        /// </summary>
        public void DoInstall(string targetDir, string updatesDir, string versionDir, params string[] filesToMakeWritable)
        {
            DirectoryInfo launcherDir = new DirectoryInfo(targetDir);
            if (launcherDir.Exists)
            {
                SetCreateFilePermission(launcherDir);
            }
            else
            {
                throw new InstallException("Nie można znaleźć katalogu: " + targetDir);
            }
            DirectoryInfo launcherUpdatesDir = new DirectoryInfo(updatesDir);
            if (launcherUpdatesDir.Exists)
            {
                SetFullFilePermission(launcherUpdatesDir);
            }
            else
            {
                throw new InstallException("Nie można znaleźć katalogu: " + updatesDir);
            }
            DirectoryInfo versionDirectory = new DirectoryInfo(versionDir);
            if (versionDirectory.Exists)
            {
                SetFullFilePermission(versionDirectory);
            }
            else
            {
                throw new InstallException("Nie można znaleźć katalogu: " + versionDir);
            }

            foreach (string file in filesToMakeWritable)
            {
                FileInfo fileInfo = new FileInfo(file);
                if (fileInfo.Exists)
                {
                    SetModifyPermissions(fileInfo);
                }
                else
                {
                    throw new InstallException("Nie można znaleźć pliku: " + file);
                }
            }
        }

        /// <summary>
        /// Empties updatesDir and versionDir but keeps both folders, because ClearFolder is called
        /// with removeSelf false. A missing folder or any exception while clearing is only logged,
        /// and the second folder is still handled. Items deleted before a failure stay deleted.
        /// </summary>
        public void DoUninstall(string updatesDir, string versionDir)
        {
            if (new DirectoryInfo(updatesDir).Exists)
            {
                try
                {
                    ClearFolder(updatesDir, false);
                }
                catch (Exception err)
                {
                    TempFileLog.Instance.Log("Nie można wyczyścić katalogu: " + updatesDir);
                    TempFileLog.Instance.Log(err.ToString());
                    TempFileLog.Instance.Log("Deinstalacja kontynuowana");
                }
            }
            else
            {
                TempFileLog.Instance.Log("Nie można znaleźć katalogu aktualizacji: " + updatesDir);
                TempFileLog.Instance.Log("Deinstalacja kontynuowana");
            }
            if (new DirectoryInfo(versionDir).Exists)
            {
                try
                {
                    ClearFolder(versionDir, false);
                }
                catch (Exception err)
                {
                    TempFileLog.Instance.Log("Nie można wyczyścić katalogu: " + versionDir);
                    TempFileLog.Instance.Log(err.ToString());
                    TempFileLog.Instance.Log("Deinstalacja kontynuowana");
                }
            }
            else
            {
                TempFileLog.Instance.Log("Nie można znaleźć katalogu wersji: " + versionDir);
                TempFileLog.Instance.Log("Deinstalacja kontynuowana");
            }
        }

        /// <summary>
        /// Works depth-first: every subfolder is emptied and removed before this folder's files are
        /// deleted, because Directory.Delete without recursion needs an empty directory. Example:
        /// for U holding a\x.txt and y.txt, it deletes x.txt, removes a, deletes y.txt and keeps U.
        /// An exception stops the walk where it occurs.
        /// </summary>
        private void ClearFolder(string folderPath, bool removeSelf)
        {
            foreach (string subFolder in Directory.GetDirectories(folderPath))
            {
                ClearFolder(subFolder, true);                
            }
            foreach (string file in Directory.GetFiles(folderPath))
            {
                File.Delete(file);
            }
            if (removeSelf)
            {
                Directory.Delete(folderPath);
            }
        }

        /// <summary>
        /// The component container is released only on explicit disposal, and the base installer is
        /// disposed in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
