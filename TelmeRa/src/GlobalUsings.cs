/*
 * The program names the .Hir structures as IR160struct.X (PDFWriter, PageVideo) while they live
 * in the namespace IRMeterLibrary.IR160struct: this alias gives that name to every file.
 */
global using IR160struct = IRMeterLibrary.IR160struct;
