<?xml version="1.0" encoding="utf-8"?>
<!-- Front page: each live channel link becomes live/item. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" />
  <xsl:template match="/">
    <live>
      <xsl:for-each select="//ul[@class='live']/li/a">
        <item>
          <name><xsl:value-of select="normalize-space(.)" /></name>
          <url><xsl:value-of select="@href" /></url>
        </item>
      </xsl:for-each>
    </live>
  </xsl:template>
</xsl:stylesheet>
