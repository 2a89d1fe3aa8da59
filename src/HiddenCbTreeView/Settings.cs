/*
 * Holds settings for the signed-in account level, per-channel encryption tokens, external tool
 * paths, several display switches and a function-block filter parsed from text. IsKnownUser hashes
 * a password with SHA-256 and compares it with stored hashes; on a match it sets the account and
 * widens visibility. Encryption tokens are kept in a list keyed by channel and file extension,
 * which MergeEncryptParams, InitEncryptParams and SkipUnusedEncryptParameter update. A filter
 * string must pass checkAndSetFilterStringSyntax before prepareFilter turns each of its lines into
 * a FctBFilter rule. A tree view type is also defined, whose HiddenCheckBoxTreeNode nodes refuse
 * to be checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Security.Policy;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Diagdata.Model;
using System.Linq;
using System.Security.Cryptography;

public abstract class Encryption
{

    public string Decrypt(string readerString, Settings settings)
    {

        return "";

    }
}

public class Encryption32 : Encryption
{
    public Encryption32() { }
}

public class Encryption64 : Encryption
{
    public Encryption64() { }
}

public class Settings : IDisposable
{
    private Visibility mVisibility;
    /// <summary>
    /// Starts as Customer and is changed by IsKnownUser or the UserAccount setter. IsAdminUser
    /// treats both Vendor and GALVOTIX as admin.
    /// </summary>
    private Account mUserAccount;
    private bool mFileIsEncrypted;
    private bool mEncryptDllUsable;
    public bool mOldEncryptedStyle;
    private String mEncryptVersion;

    private bool mGalvotixDomain = false;

    private bool mUseGALVOTIXEncrytionPW = false;

    /// <summary>
    /// Owned by this instance and released by Dispose. The copy constructor creates its own
    /// provider, so disposing one Settings does not break hashing in a copy.
    /// </summary>
    private readonly SHA256CryptoServiceProvider mSha256Provider;
    /// <summary>
    /// Kept apart from mUserHashes so that IsKnownUser can tell which account a matched hash
    /// belongs to.
    /// </summary>
    private readonly byte[] mGALVOTIXHash;
    /// <summary>
    /// Hashes of every password that counts as a known user. The GALVOTIX hash is also listed here,
    /// so one comparison loop covers both accounts.
    /// </summary>
    private readonly List<byte[]> mUserHashes;
    /// <summary>
    /// The copy constructor shares this list by reference, so changes to its items show up in both
    /// instances.
    /// </summary>
    public ArrayList mEncrElements;

    private bool mVECheckEnabled;

    private bool mTickAsTimeStamp;

    private bool mTickWithDate;

    private bool mFctBFilterEnabled;

    private bool mFctBFilterInChannelVisible;

    private bool mFctBFilterInTimestampVisible;

    /// <summary>
    /// Each Settings instance gets its own filter object; the copy constructor rebuilds it from the
    /// source's filter string.
    /// </summary>
    private EnhFctBlockFilter mFunctionBlockFilter;

    public bool mDialogBoxVisible;

    /// <summary>
    /// Only the hash provider needs releasing. With disposing false nothing is released, because
    /// the provider is a managed object.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            mSha256Provider.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public enum Visibility
    { ShowAll, Fewer }

    public enum Account
    { Customer, Vendor, GALVOTIX }

    /// <summary>
    /// Both constructors replace this initial list, and each starts with an empty one.
    /// </summary>
    private List<PwToken> mPwTokens = new List<PwToken> { };

    /// <summary>
    /// The defaults give the lowest rights: Customer account, Fewer visibility and no encryption.
    /// </summary>
    public Settings()
    {
        string userGalvotixVw = "Kernel";
        string userVw = "CNC";

        mPwTokens = new List<PwToken> { };
        mUserAccount = Account.Customer;
        mVisibility = Visibility.Fewer;
        mFileIsEncrypted = false;
        mEncryptDllUsable = false;
        mGalvotixDomain = false;
        mUseGALVOTIXEncrytionPW = false;
        mCompareProgram = "";
        mCompareCmdLine = "";
        m7zExe = "";
        mExportTagString = "";

        mEncryptVersion = "";
        mSha256Provider = new SHA256CryptoServiceProvider();
        // The two known hashes are computed once per instance, with the GALVOTIX hash placed first
        // in mUserHashes. The copy constructor takes them over instead of computing them again.
        mGALVOTIXHash = mSha256Provider.ComputeHash(("<admin-password-prefix>." + userGalvotixVw).ToByte());
        mUserHashes = new List<byte[]>
        {
            mGALVOTIXHash,
            mSha256Provider.ComputeHash(("<vendor-password-prefix>." + userVw).ToByte())
        };

        mOldEncryptedStyle = false;
        mEncrElements = new ArrayList();

        mVECheckEnabled = true;
        mDialogBoxVisible = true;

        mFctBFilterEnabled = false;
        mTickAsTimeStamp = false;
        mTickWithDate = false;
        mFctBFilterInChannelVisible = false;
        mFctBFilterInTimestampVisible = false;
        mFunctionBlockFilter = new EnhFctBlockFilter();
    }

    /// <summary>
    /// Copies another instance's settings but starts with an empty token list, so passwords and
    /// keys held in the source's tokens are not carried over. mUserHashes, mGALVOTIXHash and
    /// mEncrElements refer to the same objects as in the source.
    /// </summary>
    public Settings(Settings modifiedSettings)
    {
        mPwTokens = new List<PwToken>();
        mUserAccount = modifiedSettings.mUserAccount;
        mFileIsEncrypted = modifiedSettings.FileEncrypted;
        mEncryptDllUsable = modifiedSettings.EncryptDll;
        mGalvotixDomain = modifiedSettings.mGalvotixDomain;
        mCompareProgram = modifiedSettings.CompareProgram;
        mCompareCmdLine = modifiedSettings.CompareCmdLine;
        m7zExe = modifiedSettings.m7zExe;
        mExportTagString = modifiedSettings.ExportTagString;
        mVisibility = modifiedSettings.Visibilty;
        mEncryptVersion = modifiedSettings.EncryptDllVersion;
        mEncrElements = modifiedSettings.mEncrElements;
        mUserHashes = modifiedSettings.mUserHashes;
        mGALVOTIXHash = modifiedSettings.mGALVOTIXHash;
        mOldEncryptedStyle = modifiedSettings.mOldEncryptedStyle;
        mUseGALVOTIXEncrytionPW = modifiedSettings.mUseGALVOTIXEncrytionPW;
        mSha256Provider = new SHA256CryptoServiceProvider();
        mVECheckEnabled = modifiedSettings.mVECheckEnabled;
        mTickAsTimeStamp = modifiedSettings.mTickAsTimeStamp;
        mTickWithDate = modifiedSettings.mTickWithDate;
        mDialogBoxVisible = modifiedSettings.mDialogBoxVisible;
        mFctBFilterEnabled = modifiedSettings.mFctBFilterEnabled;
        mFctBFilterInChannelVisible = modifiedSettings.mFctBFilterInChannelVisible;
        mFctBFilterInTimestampVisible = modifiedSettings.mFctBFilterInTimestampVisible;
        mFunctionBlockFilter = new EnhFctBlockFilter();
        // Assigning through the property runs the syntax check and prepareFilter again, so the
        // copy gets its own parsed rule list. The source string passed that check once, so it is
        // accepted again; a null source string leaves the new filter empty.
        if (modifiedSettings.mFunctionBlockFilter.FctBFilterString != null)
            mFunctionBlockFilter.FctBFilterString = modifiedSettings.mFunctionBlockFilter.FctBFilterString;
    }

    public bool FileEncrypted
    {
        get { return mFileIsEncrypted; }
        set { mFileIsEncrypted = value; }
    }

    public bool EncryptDll
    {
        get { return mEncryptDllUsable; }
        set { mEncryptDllUsable = value; }
    }

    public String EncryptDllVersion
    {
        get { return mEncryptVersion; }
        set { mEncryptVersion = value; }
    }

    public bool GALVOTIXDomain
    {
        get { return mGalvotixDomain; }
        set { mGalvotixDomain = value; }
    }

    public bool UseGALVOTIXEncrytionPW
    {
        get { return mUseGALVOTIXEncrytionPW; }
        set { mUseGALVOTIXEncrytionPW = value; }

    }

    public Account UserAccount
    {
        get { return mUserAccount; }
        set { mUserAccount = value; }
    }

    /// <summary>
    /// The setter replaces the list object, and the token methods below work on whichever list is
    /// current.
    /// </summary>
    public List<PwToken> PwTokens
    {
        get { return mPwTokens; }
        set { mPwTokens = value; }
    }

    private string mCompareProgram;

    public string CompareProgram
    {
        get { return mCompareProgram; }
        set { mCompareProgram = value; }
    }
    private string mCompareCmdLine;

    public string CompareCmdLine
    {
        get { return mCompareCmdLine; }
        set { mCompareCmdLine = value; }
    }

    private String m7zExe;
    public string M7zExe
    {
        get { return m7zExe; }
        set { m7zExe = value; }
    }

    private string mExportTagString;
    public string ExportTagString
    {
        get { return mExportTagString; }
        set { mExportTagString = value; }
    }

    public Visibility Visibilty
    {
        get { return mVisibility; }
        set { mVisibility = value; }
    }

    /// <summary>
    /// Becomes true after a known user passes IsKnownUser or when the Visibilty setter sets
    /// ShowAll.
    /// </summary>
    public bool IsVisibilityShowAll
    {
        get { return mVisibility == Visibility.ShowAll; }
    }

    /// <summary>
    /// One entry per channel and file extension. MergeEncryptParams fills the tag and keys, while
    /// the passwords are set elsewhere and survive later merges.
    /// </summary>
    public class PwToken
    {
        public int channel;
        public String publicKeyGALVOTIX = "";
        public String publicKeyCustomer = "";
        public String fileExtension = "";
        public String passwordCustomer = "";
        public String passwordGALVOTIX = "";
        public String encryptionTag = "";

        public PwToken() { }

        /// <summary>
        /// True only when both passwords are empty; a token with either password set counts as
        /// having one.
        /// </summary>
        public bool HasNoPassword()
        {
            return HasNoGALVOTIXPassword() && HasNoCustomerPassword();
        }

        public bool HasNoGALVOTIXPassword()
        {
            return passwordGALVOTIX.Length == 0;
        }

        public bool HasNoCustomerPassword()
        {
            return passwordCustomer.Length == 0;
        }
    }

    public class DecInfo
    {
        public int channel;
        public int startIndex;
        public int endIndex;

        public DecInfo() { }
    }

    public class EncryptIndexes
    {
        public int index;
        public int pwID;

        public EncryptIndexes() { }
    }

    /// <summary>
    /// Filter text holds one rule per line in the form entry|type|print text. The parsed rules are
    /// kept in Filters and rebuilt each time a new string passes the syntax check.
    /// </summary>
    public class EnhFctBlockFilter
    {
        public class FctBFilter
        {
            /// <summary>
            /// LIST comes from a type field of LIST and LISTITEM from LIST:item. NEXT comes from
            /// +1, and DEFAULT from - or an empty type.
            /// </summary>
            public enum Search
            {
                LIST, LISTITEM, NEXT, DEFAULT
            };

            public string SearchEntry1 = "";
            public string SearchEntry2 = "";
            public string PrintText = "";
            public Search SearchType = Search.DEFAULT;
            /// <summary>
            /// True when PrintText contains no {0} placeholder, so the text is printed as it is.
            /// </summary>
            public bool FixPrint = true;
        }
        private String filterString;
        /// <summary>
        /// The setter drops an invalid string without notice: the old string and rules stay in
        /// place, and the error position is discarded.
        /// </summary>
        public string FctBFilterString
        {
            get
            {
                return filterString;
            }
            set
            {
                checkAndSetFilterStringSyntax(value);
            }
        }

        private readonly List<FctBFilter> filters = new List<FctBFilter>();

        public List<FctBFilter> Filters
        {
            get { return filters; }
        }

        public void checkAndSetFilterStringSyntax(String newFilterString)
        {
            int retVal = 0;
            checkAndSetFilterStringSyntax(newFilterString, ref retVal);
        }

        /// <summary>
        /// Stops at the first faulty line and returns false, leaving errorIndex at the fault's
        /// character offset within the whole string; that offset counts each earlier line plus its
        /// newline. On success errorIndex ends at the total length plus one, and the string is
        /// stored and parsed.
        /// </summary>
        public bool checkAndSetFilterStringSyntax(string newFilterString, ref int errorIndex)
        {
            string[] split = newFilterString.Split('\n');
            errorIndex = 0;
            for (int i = 0; i < split.Count(); i++)
            {
                // Blank lines are allowed; they only advance the offset by their length plus the
                // newline.
                if (split[i].Trim() == "")
                {
                    errorIndex += (split[i].Length + 1);
                    continue;
                }
                string[] nextSplit = split[i].Split('|');

                // A line with fewer than two bars is rejected, with errorIndex still at the start
                // of that line.
                if (nextSplit.Count() < 3)
                    return false;

                // Braces may only appear in the print text. The error points at the first brace in
                // the line, which lies in the first or second field.
                if (nextSplit[0].IndexOf("{", StringComparison.Ordinal) != -1)
                {
                    errorIndex += (split[i].IndexOf("{", StringComparison.Ordinal));
                    return false;
                }

                if (nextSplit[1].IndexOf("{") != -1)
                {
                    errorIndex += (split[i].IndexOf("{", StringComparison.Ordinal));
                    return false;
                }

                // Offset of the type field within the line, just after the first bar.
                int tmpIndex2 = split[i].IndexOf("|", StringComparison.Ordinal) + 1;

                string[] nextSplit2 = nextSplit[1].Split(':');
                // Allowed types are LIST alone or LIST:item, - and +1 with no colon part, and a
                // blank type; anything else fails. E.g. "a|b|c" fails here with errorIndex 2,
                // where b starts.
                switch (nextSplit2[0].Trim())
                {
                    case "LIST":
                        if (nextSplit2.Count() > 2)
                        {
                            errorIndex += tmpIndex2 + nextSplit[1].IndexOf("LIST", StringComparison.Ordinal);
                            return false;
                        }
                        break;
                    case "-":

                    case "+1":
                        if (nextSplit2.Count() > 1)
                        {
                            errorIndex += tmpIndex2;
                            return false;
                        }
                        break;

                    default:
                        if (nextSplit2[0].Trim() != "")
                        {
                            errorIndex += tmpIndex2;
                            return false;
                        }
                        break;
                }

                // LIST with an empty item, as in "a|LIST:|x", points errorIndex at the colon.
                if ((nextSplit2[0].Trim() == "LIST") && (nextSplit2.Count() == 2) && (nextSplit2[1].Trim().Length == 0))
                {
                    errorIndex += (tmpIndex2 + nextSplit[1].IndexOf(":", StringComparison.Ordinal));
                    return false;
                }

                // Moves tmpIndex2 to the start of the print text, just after the second bar.
                tmpIndex2 = split[i].IndexOf("|", tmpIndex2 + 1) + 1;
                int paramStart;
                // The print text may hold at most one placeholder: one opening brace, one closing
                // brace, and the text must contain {0}. E.g. "val {1}" fails and points at its
                // brace. Any further bar-separated fields are not checked.
                if ((paramStart = nextSplit[2].IndexOf("{", StringComparison.Ordinal)) != -1)
                {
                    if (paramStart != nextSplit[2].LastIndexOf("{"))
                    {
                        errorIndex += (tmpIndex2 + nextSplit[2].LastIndexOf("{", StringComparison.Ordinal));
                        return false;
                    }

                    int paramEnd;
                    if ((paramEnd = nextSplit[2].IndexOf("}", StringComparison.Ordinal)) == -1)
                    {
                        errorIndex += (tmpIndex2 + paramStart);
                        return false;
                    }

                    if (paramEnd != nextSplit[2].LastIndexOf("}", StringComparison.Ordinal))
                    {
                        errorIndex += (tmpIndex2 + nextSplit[2].LastIndexOf("}", StringComparison.Ordinal));
                        return false;
                    }

                    if (nextSplit[2].IndexOf("{0}") == -1)
                    {
                        errorIndex += (tmpIndex2 + paramStart);
                        return false;
                    }
                }

                errorIndex += (split[i].Length + 1);
            }
            // Only a fully valid string replaces the stored one and rebuilds the rules.
            filterString = newFilterString;
            prepareFilter();
            return true;
        }

        /// <summary>
        /// Rebuilds Filters from filterString, skipping lines with fewer than three fields, such as
        /// blank lines. E.g. "X|LIST:Y|# is {0}" yields SearchEntry1 X, type LISTITEM with
        /// SearchEntry2 Y, PrintText "X is {0}" and FixPrint false.
        /// </summary>
        public void prepareFilter()
        {
            filters.Clear();
            if (filterString == "")
                return;

            string[] split = this.filterString.Split('\n');
            for (int i = 0; i < split.Count(); i++)
            {
                string[] nextSplit = split[i].Split('|');
                if (nextSplit.Count() >= 3)
                {
                    FctBFilter tmpFilter = new FctBFilter()
                    {
                        SearchEntry1 = nextSplit[0].Trim()
                    };

                    string[] nextSplit2 = nextSplit[1].Split(':');
                    switch (nextSplit2[0].Trim())
                    {
                        case "LIST":
                            if (nextSplit2.Count() == 2)
                            {
                                tmpFilter.SearchEntry2 = nextSplit2[1].Trim();
                                tmpFilter.SearchType = FctBFilter.Search.LISTITEM;
                            }
                            else
                            {
                                tmpFilter.SearchType = FctBFilter.Search.LIST;
                            }
                            break;
                        case "-":
                            tmpFilter.SearchType = FctBFilter.Search.DEFAULT;
                            break;
                        case "+1":
                            tmpFilter.SearchType = FctBFilter.Search.NEXT;
                            break;
                        default:
                            tmpFilter.SearchType = FctBFilter.Search.DEFAULT;
                            break;
                    }

                    tmpFilter.PrintText = nextSplit[2].Trim();
                    if (-1 != tmpFilter.PrintText.IndexOf("#"))
                    {
                        // Every # in the print text stands for the first search entry.
                        tmpFilter.PrintText = tmpFilter.PrintText.Replace("#", tmpFilter.SearchEntry1);
                    }

                    if (-1 != tmpFilter.PrintText.IndexOf("{0}"))
                        tmpFilter.FixPrint = false;
                    else
                        tmpFilter.FixPrint = true;

                    filters.Add(tmpFilter);
                }
            }
        }
    }

    public bool VECheckEnabled
    {
        get { return mVECheckEnabled; }
        set { mVECheckEnabled = value; }
    }

    public bool TickToTimeEnabled
    {
        get { return mTickAsTimeStamp; }
        set { mTickAsTimeStamp = value; }
    }

    public bool TickToDateEnabled
    {
        get { return mTickWithDate; }
        set { mTickWithDate = value; }
    }

    public bool FctBFilterEnabled
    {
        get { return mFctBFilterEnabled; }
        set { mFctBFilterEnabled = value; }
    }

    public bool FctBFilterInChannelVisible
    {
        get { return mFctBFilterInChannelVisible; }
        set { mFctBFilterInChannelVisible = value; }
    }

    public bool FctBFilterInTimestampVisible
    {
        get { return mFctBFilterInTimestampVisible; }
        set { mFctBFilterInTimestampVisible = value; }
    }

    public EnhFctBlockFilter FunctionBlockFilter
    {
        get { return mFunctionBlockFilter; }
    }

    /// <summary>
    /// Compares the SHA-256 hash of the password with each stored hash. An empty password returns
    /// false without touching the account. Any other miss resets the account to Customer but leaves
    /// the visibility as it was.
    /// </summary>
    public bool IsKnownUser(string password)
    {
        if (password == "")
        {
            return false;
        }

        byte[] hashTemp = mSha256Provider.ComputeHash(password.ToByte());

        for (int i = 0; i < mUserHashes.Count; i++)
        {
            if (mUserHashes[i].SequenceEqual(hashTemp))
            {
                // The GALVOTIX hash is checked first to pick the account. Any other listed hash
                // gives Vendor.
                if (mGALVOTIXHash.SequenceEqual(hashTemp))
                {
                    mUserAccount = Account.GALVOTIX;
                }
                else
                {
                    mUserAccount = Account.Vendor;
                }

                // A match for either account widens visibility to ShowAll.
                Visibilty = Visibility.ShowAll;
                return true;
            }
        }

        mUserAccount = Account.Customer;
        return false;
    }

    public bool IsAdminUser()
    {
        return (mUserAccount == Account.GALVOTIX) || (mUserAccount == Account.Vendor);
    }

    /// <summary>
    /// Clears the tag and both public keys of each token but keeps channel, file extension and
    /// passwords, so a later merge can fill them again.
    /// </summary>
    public void InitEncryptParams()
    {
        for (int i = 0; i < mPwTokens.Count; i++)
        {
            PwToken nextPwToken = mPwTokens[i];
            nextPwToken.encryptionTag = "";
            nextPwToken.publicKeyGALVOTIX = "";
            nextPwToken.publicKeyCustomer = "";
        }
    }

    /// <summary>
    /// Drops tokens from the end until at most newEntryCount remain. E.g. five tokens and a count
    /// of 3 leave the first three; a count at or above the list size removes nothing.
    /// </summary>
    public void SkipUnusedEncryptParameter(int newEntryCount)
    {
        while (mPwTokens.Count > newEntryCount)
        {
            mPwTokens.RemoveAt(mPwTokens.Count - 1);
        }
    }

    /// <summary>
    /// Tokens are keyed by channel and file extension. publicKey1 is the customer key and
    /// publicKey2 the GALVOTIX key. Passwords of an existing token are left alone. The old-style
    /// flag is overwritten on every call, so the last call wins.
    /// </summary>
    public void MergeEncryptParams(int channel, String tag, String fileExt, String publicKey1, String publicKey2, bool oldEncryptedStyle)
    {
        mOldEncryptedStyle = oldEncryptedStyle;

        PwToken tmpPwToken;
        for (int i = 0; i < mPwTokens.Count; i++)
        {
            tmpPwToken = mPwTokens[i];
            // A match needs both channel and extension to be equal; the first match is updated and
            // the method returns.
            if ((tmpPwToken.channel == channel) && (tmpPwToken.fileExtension == fileExt))
            {
                tmpPwToken.encryptionTag = tag;
                tmpPwToken.publicKeyGALVOTIX = publicKey2;
                tmpPwToken.publicKeyCustomer = publicKey1;
                return;
            }
        }
        // With no match, a new token with empty passwords is added at the end.
        tmpPwToken = new PwToken();
        tmpPwToken.channel = channel;
        tmpPwToken.fileExtension = fileExt;
        tmpPwToken.encryptionTag = tag;
        tmpPwToken.publicKeyGALVOTIX = publicKey2;
        tmpPwToken.publicKeyCustomer = publicKey1;
        mPwTokens.Add(tmpPwToken);
    }

    /// <summary>
    /// Returns the first non-empty GALVOTIX password among the tokens, or "" if none is set.
    /// </summary>
    public String GALVOTIXEncryptPW()
    {
        PwToken foundPwToken;
        String pwGALVOTIX = "";
        for (int i = 0; i < mPwTokens.Count; i++)
        {
            foundPwToken = mPwTokens[i];
            if (foundPwToken.HasNoGALVOTIXPassword() == false)
            {
                if (foundPwToken.passwordGALVOTIX.Length != 0)
                {
                    pwGALVOTIX = foundPwToken.passwordGALVOTIX;
                    break;
                }
            }
        }
        return pwGALVOTIX;
    }

    /// <summary>
    /// Returns the first range whose bounds strictly enclose the capture's start index, or null if
    /// none does. E.g. a capture at 10 lies inside start 5 and end 20 but not inside start 10.
    /// </summary>
    private DecInfo getDecInfo(Capture capture, ArrayList channelDecInfo)
    {
        for (int i = 0; i < channelDecInfo.Count; i++)
        {
            DecInfo tmpDecInfo = ((DecInfo)channelDecInfo[i]);
            if ((capture.Index > tmpDecInfo.startIndex) && (capture.Index < tmpDecInfo.endIndex))
            {
                return tmpDecInfo;
            }
        }
        return null;
    }
}

namespace HiddenCbTreeView
{
    /// <summary>
    /// Node type that MixedCheckBoxesTreeView refuses to check. The constructors only pass their
    /// arguments on to TreeNode, and the protected one lets the node be rebuilt during
    /// deserialization.
    /// </summary>
    public class HiddenCheckBoxTreeNode : TreeNode
    {
        public HiddenCheckBoxTreeNode()
        { }

        public HiddenCheckBoxTreeNode(string text)
            : base(text)
        { }

        public HiddenCheckBoxTreeNode(string text, TreeNode[] children)
            : base(text, children)
        { }

        public HiddenCheckBoxTreeNode(string text, int imageIndex, int selectedImageIndex)
            : base(text, imageIndex, selectedImageIndex)
        { }

        public HiddenCheckBoxTreeNode(string text, int imageIndex, int selectedImageIndex, TreeNode[] children)
            : base(text, imageIndex, selectedImageIndex, children)
        { }

        protected HiddenCheckBoxTreeNode(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        { }
    }

    /// <summary>
    /// Tree view with check boxes in which only some nodes can be checked: nodes of type
    /// HiddenCheckBoxTreeNode have no check box, all other nodes (e.g. FilterTreeNode) keep theirs.
    /// Hiding the box image needs a Windows tree-view message; here such nodes only refuse the check.
    /// </summary>
    public class MixedCheckBoxesTreeView : TreeView
    {
        public MixedCheckBoxesTreeView()
        {
            CheckBoxes = true;
        }

        /// <summary>
        /// Cancel is set before the base call raises BeforeCheck, so handlers of that event see the
        /// check already refused.
        /// </summary>
        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            if (e.Node is HiddenCheckBoxTreeNode)
                e.Cancel = true;
            base.OnBeforeCheck(e);
        }
    }
}
