// Stand-in for Revit's API, not Autodesk's code: plain transactions, failure handling and family load options,
// written from what UpdateEBModel calls, so that the project runs without Revit.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Committed,
        RolledBack
    }

    /// <summary>
    /// 回滚时恢复其中删除的元素, 去掉其中创建的元素
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Document document;
        private FailureHandlingOptions options = new FailureHandlingOptions();
        internal readonly List<Element> Created = new List<Element>();
        internal readonly List<Element> Deleted = new List<Element>();
        internal readonly List<FailureMessage> Failures = new List<FailureMessage>();

        /// <summary>
        /// The name is ignored here; Revit uses it as the transaction's undo label.
        /// </summary>
        public Transaction(Document document, string name)
        {
            this.document = document;
        }

        public FailureHandlingOptions GetFailureHandlingOptions() => options;

        public void SetFailureHandlingOptions(FailureHandlingOptions options) => this.options = options;

        /// <summary>
        /// Start does not check for a transaction that is already open and simply replaces it as
        /// current; Revit throws when another transaction is already running in the document.
        /// </summary>
        public void Start() => document.Current = this;

        /// <summary>
        /// 把失败交给预处理器; 仍有未处理的失败则回滚
        /// </summary>
        public TransactionStatus Commit()
        {
            FailureProcessingResult? result = options.Preprocessor?.PreprocessFailures(new FailuresAccessor(Failures));
            if (result == FailureProcessingResult.ProceedWithRollBack || Failures.Count != 0)
            {
                return RollBack();
            }
            document.Current = null;
            return TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            foreach (Element e in Deleted)
            {
                document.Items[e.Id.IntegerValue] = e;
            }
            foreach (Element e in Created)
            {
                document.Items.Remove(e.Id.IntegerValue);
            }
            document.Current = null;
            return TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (document.Current == this)
            {
                RollBack();
            }
        }
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }

        public void SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) => Preprocessor = preprocessor;

        /// <summary>
        /// 替身没有界面, 回滚后的失败不会显示
        /// </summary>
        public void SetClearAfterRollback(bool clearAfterRollback)
        {
        }
    }

    public enum FailureSeverity
    {
        Warning,
        Error
    }

    public class FailureMessage
    {
        public FailureMessage(FailureSeverity severity)
        {
            Severity = severity;
        }

        public FailureSeverity Severity { get; }
    }

    public class FailuresAccessor
    {
        private readonly List<FailureMessage> failures;

        internal FailuresAccessor(List<FailureMessage> failures)
        {
            this.failures = failures;
        }

        public void DeleteAllWarnings() => failures.RemoveAll(f => f.Severity == FailureSeverity.Warning);
    }

    public enum FailureProcessingResult
    {
        Continue,
        ProceedWithRollBack
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);
    }
}
