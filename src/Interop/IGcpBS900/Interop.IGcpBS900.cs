/*
 * Declares COM interfaces that the runtime binds to an external server's purchase, series and
 * stock objects, so managed code calls them as ordinary methods. A document object goes by ref
 * into methods that add lines or fill related data, comes back in place or as the return value,
 * and is then passed to Actualiza. For stock documents, GeraDocumentoBensCirculacao yields an
 * IDispatch document for ActualizaDocumentoBensCirculacao. Any state is held by the COM objects
 * and documents, and a failing HRESULT from the server surfaces as a COMException.
 */
namespace Interop.IGcpBS900
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Methods are called through their DispId, so each DispId must match the server's, whatever
	/// the method is named here. Method order also matters for vtable calls, so none may be
	/// reordered, inserted or removed in the middle.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImportAttribute()]
	[global::System.Runtime.InteropServices.GuidAttribute("A56FEB48-5043-4D2A-A121-C2164D4BE1D2")]
	public interface _IGcpBSCompras
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809347)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GcpBE900.GcpBEDocumentoCompra EditaID([In, Out, MarshalAs(UnmanagedType.BStr)] ref string ID);

		/// <summary>
		/// Every parameter is ref, so the server can write back into the document, strAvisos and
		/// both IdDoc strings. C# lets callers omit ref on COM interface calls, but the compiler
		/// then passes a temporary and anything written back is lost.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809348)]
		void Actualiza(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoCompra clsDocCompra,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string strAvisos,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string IdDocLiqRet,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string IdDocLiqRetGar);

		/// <summary>
		/// If Preenche is omitted the server receives (short)-1, not 0. The document can come back
		/// both through the ref argument and as the return value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809358)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GcpBE900.GcpBEDocumentoCompra PreencheDadosRelacionados([In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoCompra clsDocCompra, [In, Out, Optional, DefaultParameterValue((short)-1)] ref short Preenche);

		/// <summary>
		/// Only the document and Artigo are required. AdicionaLinha(ref doc, ref art) sends
		/// Quantidade 1.0, PrecoUnitario and Desconto -1.0, each QntVariavel 1.0,
		/// AdicionaArtigoAssociado true and PrecoIvaIncluido false. DescEntidade, Desc,
		/// Arredondamento and ArredondaIva are optional with no declared default, so C# sends 0 for
		/// each.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809360)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GcpBE900.GcpBEDocumentoCompra AdicionaLinha(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoCompra clsDocCompra,
			[In, Out, MarshalAs(UnmanagedType.BStr)] ref string Artigo,
			[In, Out, Optional, DefaultParameterValue(1.0)] ref double Quantidade,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Armazem,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Localizacao,
			[In, Out, Optional, DefaultParameterValue(-1.0)] ref double PrecoUnitario,
			[In, Out, Optional, DefaultParameterValue(-1.0)] ref double Desconto,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Lote,
			[In, Out, Optional, DefaultParameterValue(1.0)] ref double QntVariavelA,
			[In, Out, Optional, DefaultParameterValue(1.0)] ref double QntVariavelB,
			[In, Out, Optional, DefaultParameterValue(1.0)] ref double QntVariavelC,
			[In, Out, Optional] ref double DescEntidade,
			[In, Out, Optional] ref double Desc,
			[In, Out, Optional] ref short Arredondamento,
			[In, Out, Optional] ref short ArredondaIva,
			[In, Out, Optional, DefaultParameterValue(true)] ref bool AdicionaArtigoAssociado,
			[In, Out, Optional, DefaultParameterValue(false)] ref bool PrecoIvaIncluido,
			[In, Out, Optional, DefaultParameterValue(0.0)] ref double PrecoTaxaIva);

		/// <summary>
		/// Omitting PrecUnit sends 0.0 and omitting Descricao sends an empty string. Nothing is
		/// returned, so changes reach the caller only through ClsDoc.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809368)]
		void AdicionaLinhaEspecial(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoCompra ClsDoc,
			[In, Out] ref GcpBE900.compTipoLinhaEspecial TipoLinha,
			[In, Out, Optional, DefaultParameterValue(0.0)] ref double PrecUnit,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Descricao);

		/// <summary>
		/// TipoDocEnc, NumDocEnc and NumLinEnc are required. Omitted FilialEnc and strSerieEnc
		/// become empty strings, and an omitted QuantSatisf becomes -1.0.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809393)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GcpBE900.GcpBEDocumentoCompra AdicionaLinhaTransformada(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoCompra objDocCompra,
			[In, Out, MarshalAs(UnmanagedType.BStr)] ref string TipoDocEnc,
			[In, Out] ref int NumDocEnc,
			[In, Out] ref int NumLinEnc,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string FilialEnc,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string strSerieEnc,
			[In, Out, Optional, DefaultParameterValue(-1.0)] ref double QuantSatisf);

		/// <summary>
		/// With all optional arguments omitted the server receives Numvias 0, empty NomeReport and
		/// DestinoPDF, and SegundaVia false.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809424)]
		bool ImprimeDocumento(
			[In, Out, MarshalAs(UnmanagedType.BStr)] ref string TipoDoc,
			[In, Out, MarshalAs(UnmanagedType.BStr)] ref string Serie,
			[In, Out] ref int NumDoc,
			[In, Out, MarshalAs(UnmanagedType.BStr)] ref string Filial,
			[In, Out, Optional, DefaultParameterValue((short)0)] ref short Numvias,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string NomeReport,
			[In, Out, Optional, DefaultParameterValue(false)] ref bool SegundaVia,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string DestinoPDF);
	}

	/// <summary>
	/// Unlike the other two interfaces, every parameter here is [In] by value, so the server cannot
	/// write back into the caller's strings.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImportAttribute()]
	[global::System.Runtime.InteropServices.GuidAttribute("7CEC8C10-B2E9-45D0-AEA4-4FE3F3B19E17")]
	public interface _IGcpBSSeries
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809345)]
		bool Existe(
			[In, MarshalAs(UnmanagedType.BStr)] string strModulo,
			[In, MarshalAs(UnmanagedType.BStr)] string strDocumento,
			[In, MarshalAs(UnmanagedType.BStr)] string strSerie);

		/// <summary>
		/// An omitted datDataDoc is passed by C# as Type.Missing, which is marshaled as a
		/// missing-parameter VARIANT. A DateTime is marshaled as a date VARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809358)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string DaSerieDefeito(
			[In, MarshalAs(UnmanagedType.BStr)] string strModulo,
			[In, MarshalAs(UnmanagedType.BStr)] string strDocumento,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] object datDataDoc);
	}

	/// <summary>
	/// Stock-document counterpart of the purchase interface. Its AdicionaLinha defaults and
	/// parameter order differ, so calls copied from one interface to the other can change results.
	/// </summary>
	[global::System.Runtime.InteropServices.ComImportAttribute()]
	[global::System.Runtime.InteropServices.GuidAttribute("6CFB2475-C1BD-4EA1-A541-2A21F6776359")]
	public interface _IGcpBSStocks
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809344)]
		void Actualiza(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoStock clsDocStock,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string strAvisos,
			[In, Out, Optional, MarshalAs(UnmanagedType.IDispatch)] ref object clsTab);

		/// <summary>
		/// Omitting Preenche sends (short)-1. The document can come back through ClsDocStk and
		/// through the return value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809354)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GcpBE900.GcpBEDocumentoStock PreencheDadosRelacionados(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoStock ClsDocStk,
			[In, Out, Optional, DefaultParameterValue((short)-1)] ref short Preenche);

		/// <summary>
		/// Omitted PrecoUnitario, Desconto and all three QntVariavel values default to 0.0, where
		/// the purchase version uses -1.0 and 1.0; only Quantidade keeps 1.0. Lote comes before
		/// Localizacao here, the reverse of the purchase order, so positional arguments must follow
		/// this list.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809355)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GcpBE900.GcpBEDocumentoStock AdicionaLinha(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoStock ClsDocStk,
			[In, Out, MarshalAs(UnmanagedType.BStr)] ref string Artigo,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string EntradaSaida,
			[In, Out, Optional, DefaultParameterValue(1.0)] ref double Quantidade,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Armazem,
			[In, Out, Optional, DefaultParameterValue(0.0)] ref double PrecoUnitario,
			[In, Out, Optional, DefaultParameterValue(0.0)] ref double Desconto,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Lote,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Localizacao,
			[In, Out, Optional, DefaultParameterValue(0.0)] ref double QntVariavelA,
			[In, Out, Optional, DefaultParameterValue(0.0)] ref double QntVariavelB,
			[In, Out, Optional, DefaultParameterValue(0.0)] ref double QntVariavelC);

		/// <summary>
		/// This returns IDispatch rather than a typed document, so it is projected as dynamic and a
		/// caller may assign it to the sales document it is. Hand it unchanged to
		/// ActualizaDocumentoBensCirculacao, which takes it by ref.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809380)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		dynamic GeraDocumentoBensCirculacao(
			[In, Out, MarshalAs(UnmanagedType.Interface)] ref GcpBE900.GcpBEDocumentoStock DocStocks,
			[In, MarshalAs(UnmanagedType.BStr)] string TipoDoc = "",
			[In] int TipoPreco = -1);

		/// <summary>
		/// Documento is a ref object marshaled as IDispatch, so hold the generated document in an
		/// object variable to pass it by ref. An omitted Avisos is sent as an empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1610809381)]
		void ActualizaDocumentoBensCirculacao(
			[In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object Documento,
			[In, Out, Optional, DefaultParameterValue(""), MarshalAs(UnmanagedType.BStr)] ref string Avisos);
	}
}
