/*
 * Contract for click, page-turn, transfer, cancel-confirmation and quota calls; only
 * TransferAction returns a value.
 */
namespace SymeMex
{
    interface IJSInterface
    {
        void Click(string id);
        void PageTurn(int pageNum, int totalPages);
        string TransferAction(string msfName, string baseURL = "");
        void GetQuotas(string surveyId);
        void ConfirmCancel();
        void QuotaFull(string quotaId);
        void AllQuotasFull();
        void ExportQuotas(string quotas);
    }
}
