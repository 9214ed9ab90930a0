/*
 * Declares a COM-imported interface through which managed code calls seven methods on a COM object
 * that the runtime finds by the interface GUID. Strings are marshaled as BSTRs and document
 * objects as COM interface pointers. Most arguments are by-ref in/out, so the COM side can write
 * values back into the caller's variables.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.IGcpBS900
{
    /// <summary>
    /// ComImport with this Guid makes casting a COM wrapper to this interface run a QueryInterface
    /// for this exact GUID, so the GUID and the member order must match the COM type library.
    /// </summary>
    [ComImport]
    [Guid("83F917E7-1062-474D-91A0-A8868E7F4353")]
    public interface _IGcpBSVendas
    {
        /// <summary>
        /// Each DispId must equal the COM side's dispatch ID; a mismatch calls a different member.
        /// The Optional string parameters default to an empty string when the caller omits them.
        /// </summary>
        [DispId(1610809347)]
        void Actualiza([MarshalAs(UnmanagedType.Interface), In, Out] ref Interop.GcpBE900.GcpBEDocumentoVenda clsDocumentoVenda, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string strAvisos, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string IdDocLiqRet, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string IdDocLiqRetGar);

        /// <summary>
        /// Returns nothing, so any result reaches the caller only through the by-ref document
        /// argument.
        /// </summary>
        [DispId(1610809348)]
        void CalculaValoresTotais([MarshalAs(UnmanagedType.Interface), In, Out] ref Interop.GcpBE900.GcpBEDocumentoVenda clsDocumentoVenda);

        [DispId(1610809357)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GcpBE900.GcpBEDocumentoVenda PreencheDadosRelacionados([MarshalAs(UnmanagedType.Interface), In, Out] ref GcpBE900.GcpBEDocumentoVenda clsDocVenda, [In, Out, Optional, DefaultParameterValue((short)(-1))] ref short Preenche);

        /// <summary>
        /// DescEntidade, Desc, Arredondamento and ArredondaIva are Optional with no
        /// DefaultParameterValue, so an omitted one is passed as its type's default of zero.
        /// </summary>
        [DispId(1610809360)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GcpBE900.GcpBEDocumentoVenda AdicionaLinha([MarshalAs(UnmanagedType.Interface), In, Out] ref GcpBE900.GcpBEDocumentoVenda clsDocVenda, [MarshalAs(UnmanagedType.BStr), In, Out] ref string Artigo, [In, Out, Optional, DefaultParameterValue(1.0)] ref double Quantidade, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string Armazem, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string Localizacao, [In, Out, Optional, DefaultParameterValue(-1.0)] ref double PrecoUnitario, [In, Out, Optional, DefaultParameterValue(-1.0)] ref double Desconto, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string Lote, [In, Out, Optional, DefaultParameterValue(0.0)] ref double QntVariavelA, [In, Out, Optional, DefaultParameterValue(0.0)] ref double QntVariavelB, [In, Out, Optional, DefaultParameterValue(0.0)] ref double QntVariavelC, [In, Out, Optional] ref double DescEntidade, [In, Out, Optional] ref double Desc, [In, Out, Optional] ref short Arredondamento, [In, Out, Optional] ref short ArredondaIva, [In, Out, Optional, DefaultParameterValue(true)] ref bool AdicionaArtigoAssociado, [In, Out, Optional, DefaultParameterValue(false)] ref bool PrecoIvaIncluido, [In, Out, Optional, DefaultParameterValue(0.0)] ref double PrecoTaxaIva);

        /// <summary>
        /// The enum carries no MarshalAs and is marshaled as its underlying integer.
        /// </summary>
        [DispId(1610809368)]
        void AdicionaLinhaEspecial([MarshalAs(UnmanagedType.Interface), In, Out] ref GcpBE900.GcpBEDocumentoVenda ClsDoc, [In, Out] ref GcpBE900.vdTipoLinhaEspecial TipoLinha, [In, Out, Optional, DefaultParameterValue(0.0)] ref double PrecUnit, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string Descricao);

        /// <summary>
        /// ID, Motivo and Observacoes are input-only and by value, so only Avisos can come back to
        /// the caller.
        /// </summary>
        [DispId(1610809427)]
        void AnulaDocumentoID([MarshalAs(UnmanagedType.BStr), In] string ID, [MarshalAs(UnmanagedType.BStr), In, Optional, DefaultParameterValue("")] string Motivo, [MarshalAs(UnmanagedType.BStr), In, Optional, DefaultParameterValue("")] string Observacoes, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string Avisos);

        /// <summary>
        /// The bool return is marshaled as a COM VARIANT_BOOL, the default for bool on COM
        /// interface methods.
        /// </summary>
        [DispId(1610809446)]
        bool ImprimeDocumento([MarshalAs(UnmanagedType.BStr), In, Out] ref string TipoDoc, [MarshalAs(UnmanagedType.BStr), In, Out] ref string Serie, [In, Out] ref int NumDoc, [MarshalAs(UnmanagedType.BStr), In, Out] ref string Filial, [In, Out, Optional, DefaultParameterValue((short)0)] ref short Numvias, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string NomeReport, [In, Out, Optional, DefaultParameterValue(false)] ref bool SegundaVia, [MarshalAs(UnmanagedType.BStr), In, Out, Optional, DefaultParameterValue("")] ref string DestinoPDF, [In, Out, Optional, DefaultParameterValue((short)1)] ref short EntidadeFacturacao);
    }
}
