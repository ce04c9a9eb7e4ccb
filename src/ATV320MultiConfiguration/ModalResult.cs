namespace ATV320MultiConfiguration
{
    /// <summary>
    /// Resultat d'exécution de la boite de dialogue modale
    /// </summary>
    public enum ModalResult
    {
        /// <summary>
        /// Annulation
        /// </summary>
        mrCancel = 0,

        /// <summary>
        /// Oui
        /// </summary>
        mrOk = 1,

        /// <summary>
        /// Aide
        /// </summary>
        mrHelp = 2,

        /// <summary>
        /// ? (aucun)
        /// </summary>
        mrNone = 3,

        /// <summary>
        /// Pb lors de l'écriture des params
        /// </summary>
        mrError = 4,

        /// <summary>
        /// Annulation par le user
        /// </summary>
        mrCancelConfirm = 5
    }
}
