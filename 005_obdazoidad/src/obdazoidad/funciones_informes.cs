namespace obdazoidad
{
    /// <summary>
    /// Running values the reports share while they are laid out: the carried debit and credit
    /// totals of the journal and the opening balance of the ledger. The report previews reset
    /// them before each run.
    /// </summary>
    public static class funciones_informes
    {
        public static decimal var_transporte_debitos;
        public static decimal var_transporte_creditos;
        public static decimal var_saldo;
    }
}
