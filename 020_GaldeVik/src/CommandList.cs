/*
 * Runs a list of operations in sequence inside one synchronous Invoke; the asynchronous pair and
 * Clone throw NotSupportedException. Invoke calls PrepareAsync, rewinds position and steps through
 * RunNext until the list ends, the list closes, a stage is skipped or the request turns active,
 * then always calls Reset. Insert and TakeNext work at position, so a running stage can queue or
 * pull the stage after it.
 */
using System;

internal class CommandList : AsyncOperation {
    private int position;
    private PageStageList stages;

    private object syncRoot;

    internal CommandList() {
        this.stages = new PageStageList();
        this.syncRoot = new object();
    }

    internal CommandList(params AsyncOperation[] operations) {
        this.stages = new PageStageList();
        this.syncRoot = new object();
        for (int i = 0; i < operations.Length; i++) {
            this.stages.Add(operations[i]);
        }
    }

    internal void Add(AsyncOperation operation) {
        this.stages.Add(operation);
    }

    internal override IAsyncResult BeginRequest(ProcessingContext request, AsyncCallback callback, object state) {
        throw new NotSupportedException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 13));
    }

    internal override void EndRequest(IAsyncResult result) {
        throw new NotSupportedException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7));
    }

    /// <summary>
    /// Position advances before the stage runs; a stage refused by ShouldRun is disposed and
    /// returns false, which ends the loop in Invoke.
    /// </summary>
    private bool RunNext(ProcessingContext request) {
        if (this.position >= this.stages.Count) {
            return false;
        }
        if (IsClosed()) {
            return false;
        }
        AsyncOperation stage = this.stages[this.position];
        this.position++;
        if (ShouldRun(stage)) {
            stage.Invoke(request);
            return true;
        }
        OnSkipped(stage);
        stage.Dispose();
        return false;
    }

    internal override void Invoke(ProcessingContext request) {
        try {
            PrepareAsync(request, null, null);
            this.position = 0;
            while (RunNext(request)) {
                // An active request ends the run early, leaving later stages unrun.
                if (request.IsActive()) {
                    return;
                }
                if (IsClosed()) {
                    throw new DecodeException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 6));
                }
            }
        }
        finally {
            Reset();
        }
    }

    internal void Insert(AsyncOperation operation) {
        this.stages.Insert(this.position, operation);
    }

    internal virtual bool ShouldRun(AsyncOperation operation) {
        return true;
    }

    internal virtual void OnSkipped(AsyncOperation operation) {
    }

    /// <summary>
    /// Removes the stage at position without advancing, so the following stage slides into its
    /// slot; returns null at the end.
    /// </summary>
    internal AsyncOperation TakeNext() {
        if (this.position >= this.stages.Count) {
            return null;
        }
        AsyncOperation next = this.stages[this.position];
        this.stages.RemoveAt(this.position);
        return next;
    }

    internal bool IsAtEnd() {
        return this.position >= this.stages.Count;
    }

    internal override AsyncOperationBase Clone() {
        throw new NotSupportedException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 19));
    }
}
